/*
 * Places this object offset (+7, +4, -5) from the player with a full gauge and sets the player's
 * state to skill. Each Hit removes damage divided by the parsed _damage, so with _damage 100, four
 * hits of 25 empty the gauge and deactivate the object.
 */
using UnityEngine;

public class Interrupt : MonoBehaviour {


    public Player player;
    public tk2dUIProgressBar pgb_Gauge;
    public string _damage;

    Transform tMyTrans;
    Vector3 vOnPosition;
	void OnEnable () {
        if (tMyTrans == null)
        {
            tMyTrans = transform;
        }
        pgb_Gauge.Value = 1f;
        vOnPosition = player.tMyTrans.position;
        vOnPosition.x += 7f;
        vOnPosition.y += 4f;
        vOnPosition.z -= 5f;
        tMyTrans.position = vOnPosition;

        player.state = CharacterData.ANIMSTATE.skill;
	}

   public void Hit(int damage)
    {
        int iMaxDamage = int.Parse(_damage.Descryption());
        pgb_Gauge.Value -= (float)damage / iMaxDamage;
        if (pgb_Gauge.Value <= 0)
        {
            gameObject.SetActive(false);
        }
    }
}
