using UnityEngine;

/// <summary>
/// The hero's bullet: flies from its place on the hero to the target and hides there. Player lands the
/// damage itself.
/// </summary>
public class PlayerShot : MonoBehaviour
{
    /// <summary>
    /// World units per second.
    /// </summary>
    public float fSpeed = 100f;

    private Transform tTarget;

    private Vector3 vStart;

    private bool isStartSaved;

    public void Shot(Transform target)
    {
        if (!isStartSaved)
        {
            vStart = transform.localPosition;
            isStartSaved = true;
        }
        transform.localPosition = vStart;
        tTarget = target;
    }

    private void Update()
    {
        if (tTarget == null || !tTarget.gameObject.activeSelf)
        {
            gameObject.SetActive(false);
            return;
        }
        float distance = Vector2.Distance(transform.position, tTarget.position);
        float step = fSpeed * Time.deltaTime;
        if (distance <= step)
        {
            gameObject.SetActive(false);
            return;
        }
        transform.position = Vector3.Lerp(transform.position, tTarget.position, step / distance);
    }
}
