using System.Collections;
using UnityEngine;

/// <summary>
/// On the battle camera: a short shake when the shotgun fires (CameraScaleTween).
/// </summary>
public class CameraMove : MonoBehaviour
{
    public float fPower = 0.5f;

    public float fTime = 0.2f;

    private static CameraMove current;

    private Vector3 vOrigin;

    private bool isShaking;

    private void Awake()
    {
        current = this;
    }

    public static void CameraScaleTween()
    {
        if (current != null && current.gameObject.activeSelf)
        {
            current.StopAllCoroutines();
            current.StartCoroutine(current.Shake());
        }
    }

    private IEnumerator Shake()
    {
        // A shake that restarts keeps the first shake's rest position.
        if (!isShaking)
        {
            vOrigin = transform.position;
            isShaking = true;
        }
        for (float time = 0f; time < fTime; time += Time.deltaTime)
        {
            transform.position = vOrigin.pXY(Random.Range(-fPower, fPower), Random.Range(-fPower, fPower));
            yield return null;
        }
        transform.position = vOrigin;
        isShaking = false;
    }
}
