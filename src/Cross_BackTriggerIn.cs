using UnityEngine;

/// <summary>
/// Trap trigger: enables the rock hand when a character is inside and more than 5 seconds have
/// passed since the last reset.
/// </summary>
public class Cross_BackTriggerIn : MonoSingleton<Cross_BackTriggerIn> {

	float PunchDelay = 5F;
	public GameObject go_ROCK;
	public float fTime;
	void OnTriggerEnter(Collider other)
	{
		if (other.GetType () == typeof(CapsuleCollider)) {
			CharacterData cdata = other.GetComponent<CharacterData> ();
			if (cdata != null) {
				if( fTime > PunchDelay) {
					if(!go_ROCK.activeSelf)
					{
						GetComponent<AudioSource> ().Play ();
						go_ROCK.SetActive (true);

					}
				}
			}
		}
	}


	// Hit Object Time Flow!
	void Update()
	{
		// deltaTime is already scaled by timeScale, so the cooldown stops while the game is paused.
		fTime += Time.deltaTime;
	}

	/// <summary>
	/// Stay repeats the Enter check, so a character still standing here when the cooldown ends is
	/// punched too.
	/// </summary>
	void OnTriggerStay (Collider other) {
		if (other.GetType () == typeof(CapsuleCollider)) {
			CharacterData cdata = other.GetComponent<CharacterData> ();
			if (cdata != null) {
				if( fTime > PunchDelay) {
					if(!go_ROCK.activeSelf)
					{
						GetComponent<AudioSource> ().Play ();
						go_ROCK.SetActive (true);

					}
				}
			}
		}
	}
}
