/*
 * Moves a particle fireball 50 units left on enable with iTween, then deactivates it when the
 * tween completes. Any player capsule collider it touches on the way receives a Hit message
 * carrying the damage.
 */
using UnityEngine;

public class FireBallEffect : MonoBehaviour
{
    public ParticleSystem pFire;

    public Vector3 startLocalPosition;
    public string damage;

    void OnEnable()
    {
        transform.localPosition = startLocalPosition;
        pFire.enableEmission = true;
        pFire.Play(true);

        // iTween calls EffectOff on this object when the two-second move finishes, which ends the
        // effect.
        iTween.MoveAdd(gameObject, iTween.Hash("x", -50, "time", 2f, "isLoacl", true, "easetype", iTween.EaseType.easeOutExpo, "onComplete", "EffectOff", "onCompleteTarget", gameObject));
    }

    /// <summary>
    /// Stopping the particles and their emission means a reused instance starts clean on its next
    /// enable.
    /// </summary>
    void OnDisable()
    {
        pFire.Stop(true);
        pFire.enableEmission = false;
    }

    void EffectOff()
    {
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
            // Only a CapsuleCollider counts, so other colliders on a player object never take
            // damage.
            if (other.GetType() == typeof(CapsuleCollider))
            {
                // Damage is stored as text and parsed at hit time, so a non-integer string throws
                // here.
                other.SendMessage("Hit", int.Parse(damage), SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
