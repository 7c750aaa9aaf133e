/*
 * Slides a tk2d fire sprite from its start to its end position while scaling it 1 to 2 over about
 * one second. Alongside, FadeOut waits half a second, fades the sprite out and deactivates the
 * object. Player capsule colliders it touches receive Hit with the damage.
 */
using UnityEngine;
using System.Collections;

public class FireEffect : MonoBehaviour
{
    public Vector3 vStartLocalPosition;
    public Vector3 vEndLocalPosition;

    public string damage;

    tk2dSprite sprite;
    Transform tMyTrans;

    void Awake()
    {
        tMyTrans = transform;
        sprite = GetComponent<tk2dSprite>();
    }

    /// <summary>
    /// Position, scale and color are reset before both coroutines start, so pooled reuse begins
    /// from the same state.
    /// </summary>
    void OnEnable()
    {
        transform.localPosition = vStartLocalPosition;
        transform.localScale = Vector3.one;
        sprite.color = Color.white;

        StartCoroutine("Moving");
        StartCoroutine("FadeOut");
    }

    /// <summary>
    /// Deactivation from any source stops both coroutines, so a re-enable restarts them fresh.
    /// </summary>
    void OnDisable()
    {
        StopAllCoroutines();
    }

    IEnumerator Moving()
    {
        float timer = 0;

        // The loop assumes the end x is left of the start. Lerp clamps at 1, so once timer reaches
        // 1 the position lands on the end and the loop exits.
        while (transform.localPosition.x > vEndLocalPosition.x)
        {
            timer += Time.deltaTime;
            yield return null;
            tMyTrans.localPosition = Vector3.Lerp(vStartLocalPosition, vEndLocalPosition, timer);
            tMyTrans.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 2, timer);
        }
    }

    IEnumerator FadeOut()
    {
        yield return new WaitForSeconds(0.5f);
        float timer = 0;

        // Stops at alpha 0.05 rather than 0. Since lerp starts from white, this takes about 0.95
        // seconds after the initial wait.
        while (sprite.color.a > 0.05f)
        {
            timer += Time.deltaTime;
            yield return null;
            sprite.color = Color.Lerp(Color.white, Color.clear, timer);
        }
        yield return null;       
        gameObject.SetActive(false);
    }

    public void SetDamage(string _damage)
    {
        damage = _damage;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            // Other collider types on the player layer are ignored.
            if (other.GetType() == typeof(CapsuleCollider))
            {
                other.SendMessage("Hit", int.Parse(damage), SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
