/*
 * Drops a mine under the player when enabled and sets it off once, on the first capsule-collider
 * contact. The blast shows the explosion effect, plays the sound and sends "Hit" with the parsed
 * damage to every object the TargetTracker currently holds. The mine then hides itself, and
 * SkillOff puts it away after a delay. isSkillOn blocks repeat blasts while OnTriggerStay keeps
 * firing during the same contact, and OnEnable clears it so the object can be enabled again.
 */
using UnityEngine;
using TargetPro;

public class Claymore : MonoBehaviour {

    public Player player;
    public GameObject go_ExplorerEffect;
    public string _damage;

    public TargetTracker tTracker;

    public AudioClip clip_Explosion;
    private AudioSource source_Effect;

    private Transform tMyTrans;
    private Vector3 vOnPosition;
    private bool isSkillOn;

	/// <summary>
	/// The sound source is registered with VolumeManager on every enable, and SkillOff is where it
	/// is unregistered.
	/// </summary>
	void OnEnable () {

        if (source_Effect == null)
        {
            source_Effect = gameObject.AddComponent<AudioSource>();
        }

        source_Effect.playOnAwake = false;
        VolumeManager.AddVolumeController(source_Effect, SOUNDTYPE.SOUND);

        gameObject.SetActive(true);
        if (tMyTrans == null)
        {
            tMyTrans = gameObject.transform;
        }

        tMyTrans.GetComponent<Collider>().enabled = true;
        gameObject.GetComponent<Renderer>().enabled = true;
        tTracker.enabled = true;
        vOnPosition = player.tMyTrans.position;
        // The mine is placed relative to the player's position through sY(-9.5f). Collider and
        // renderer are switched back on because a previous blast turned them off.
        tMyTrans.position = vOnPosition.sY(-9.5f);

        player.state = CharacterData.ANIMSTATE.skill;
        isSkillOn = false;
	}

    void SkillOff()
    {
        VolumeManager.RemoveVolumeController(source_Effect, SOUNDTYPE.SOUND);
        isSkillOn = false;
        go_ExplorerEffect.SetActive(false);
        gameObject.SetActive(false);
    }

    void OnTriggerStay(Collider other)
    {
        // This compares the exact runtime type, so only a CapsuleCollider sets off the mine and
        // other collider types are ignored.
        if (other.GetType() == typeof(CapsuleCollider))
        {
            if (isSkillOn)
                return;
            isSkillOn = true;
            tMyTrans.GetComponent<Collider>().enabled = false;
            go_ExplorerEffect.SetActive(true);

            source_Effect.playClip(clip_Explosion);

            int iDamage = int.Parse(_damage.Descryption());

            for (int i = 0; i < tTracker.targets.Count; i++)
            {
                tTracker.targets[i].transform.SendMessage("Hit", iDamage, SendMessageOptions.DontRequireReceiver);
            }
            gameObject.GetComponent<Renderer>().enabled = false;
            // Put away after 7 seconds, which gives the explosion effect and sound time to
            // finish.
            Invoke("SkillOff",7);
           
        }
    }
}
