/*
 * Runs an on-screen tutorial as a state machine keyed on the shared Tutorial_State value in
 * GameDataManager. Start sets the state to 0 and starts the first hint animations. Each frame,
 * Update checks the state, shows or hides the hint objects, swaps localized label text, sets
 * Time.timeScale and moves the state on. Timed steps store a deadline in nCurrentTime and return
 * early until it passes. Update has no branch for states 0, 3, 7, 10, 13, 15 or 16, so it does
 * nothing there until the value is changed elsewhere.
 */
using UnityEngine;
using System.Collections;

public class Tutorial_Move : MonoSingleton<Tutorial_Move> {
	
	public GameObject Circle1;
	public GameObject Circle2;
	public GameObject Hand;
	public GameObject Title;
	public GameObject black;
	public GameObject Talk;
	/// <summary>
	/// Deadline in DateTime ticks, which are 100 ns each. Adding 20000000 gives 2 seconds, 10000000
	/// gives 1 and 30000000 gives 3. Because this is wall-clock time, the waits still expire when
	/// Time.timeScale is 0.
	/// </summary>
	private long nCurrentTime;
	// Use this for initialization
	void Start () {
		
		Title.transform.Find("Label").GetComponent<UILabel>().text = Localization.Get("TUTORIAL_START");
		Circle1.GetComponent<TweenScale> ().PlayForward ();
		Hand.GetComponent<TweenPosition> ().PlayForward ();
		// Update has no branch for 0, so the tutorial stays idle until the state is set to 1
		// elsewhere.
		MonoSingleton<GameDataManager>.inst.Tutorial_State = 0;
		Circle2.SetActive (false);
		Talk.SetActive (false);
		black.SetActive (false);

	}
	
	// Update is called once per frame
	void Update () {

		if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 1) {
			Circle1.SetActive (false);
			Hand.SetActive (false);
			Talk.SetActive (true);
			// The coroutine is started by name. Setting the state to 2 right after means this
			// branch runs only once, while the coroutine later writes 16 and then 3.
			StartCoroutine ( "Wait_Zach" );
			MonoSingleton<GameDataManager>.inst.Tutorial_State = 2;
		} else if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 4) {
			Circle2.SetActive (false);
			Hand.SetActive (false);
			Title.SetActive (false);
			Talk.SetActive (true);
			Talk.transform.Find ("Label").GetComponent<UILabel>().text = Localization.Get("TUTORIAL_TALK1");
			// The deadline is now plus 2 seconds, checked by the state 5 branch.
			nCurrentTime = System.DateTime.Now.Ticks;
			Debug.Log ("nCurrentTime : " + nCurrentTime);
			nCurrentTime += 20000000;
			Debug.Log ("nCurrentTime : " + nCurrentTime);
			MonoSingleton<GameDataManager>.inst.Tutorial_State = 5;
		} else if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 5) {
			Debug.Log ("nCurrentTime : " + System.DateTime.Now.Ticks);
			// A positive difference means the deadline has not been reached yet. Returning leaves
			// the state unchanged, so the same check repeats on the next frame.
			if ( nCurrentTime - System.DateTime.Now.Ticks > 0)
				return;
			Debug.Log ("nCurrentTime : " + (nCurrentTime - System.DateTime.Now.Ticks));
			Talk.transform.Find ("Label").GetComponent<UILabel>().text = Localization.Get("TUTORIAL_TALK2");
			nCurrentTime = System.DateTime.Now.Ticks;
			nCurrentTime += 20000000;
			MonoSingleton<GameDataManager>.inst.Tutorial_State = 6;
		} else if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 6) {
			if (nCurrentTime - System.DateTime.Now.Ticks > 0)
				return;
			Talk.SetActive (false);
			Title.SetActive (true);
			Title.transform.Find("Label").GetComponent<UILabel>().fontSize = 32;
			Title.transform.Find("Label").GetComponent<UILabel>().text = Localization.Get("TUTORIAL_GUNACTION");
			// A timeScale of 1.3 runs game time 30% faster than real time.
			Time.timeScale = 1.3f;
			MonoSingleton<GameDataManager>.inst.Tutorial_State = 7;
		} else if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 8) {
			Title.transform.Find ("Label").GetComponent<UILabel>().text = Localization.Get("TUTORIAL_SWORDACTION");
			nCurrentTime = System.DateTime.Now.Ticks;
			nCurrentTime += 20000000;
			MonoSingleton<GameDataManager>.inst.Tutorial_State = 9;
		} else if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 9) {
			if (nCurrentTime - System.DateTime.Now.Ticks > 0)
				return;
			Time.timeScale = 1.3f;
			MonoSingleton<GameDataManager>.inst.Tutorial_State = 10;
		} else if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 11) {
			nCurrentTime = System.DateTime.Now.Ticks;
			nCurrentTime += 10000000;
			MonoSingleton<GameDataManager>.inst.Tutorial_State = 12;
		} else if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 12) {
			if (nCurrentTime - System.DateTime.Now.Ticks > 0)
				return;
			Title.transform.Find ("Label").GetComponent<UILabel>().text = Localization.Get("TUTORIAL_SKILL");
			MonoSingleton<GameDataManager>.inst.Tutorial_State = 13;
			// Setting timeScale to 0 pauses scaled game time. The state then stays at 13 until it
			// is changed elsewhere.
			Time.timeScale = 0;
		} else if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 14) {
			Hand.SetActive (false);
			Title.SetActive (false);
			Circle1.SetActive (false);
			Circle2.SetActive (false);
			Talk.SetActive (false);
			Time.timeScale = 1.3f;
			MonoSingleton<GameDataManager>.inst.Tutorial_State = 15;
		} else if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 50) {
			Talk.SetActive (true);
			Talk.transform.Find ("Label").GetComponent<UILabel>().text = Localization.Get("TUTORIAL_GATE_HIT1");
			nCurrentTime = System.DateTime.Now.Ticks;
			nCurrentTime += 20000000;
			// The game pauses while the first message shows. The 2-second deadline still expires
			// because it uses wall-clock ticks.
			Time.timeScale = 0;
			MonoSingleton<GameDataManager>.inst.Tutorial_State = 51;
		} else if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 51) {
			if (nCurrentTime - System.DateTime.Now.Ticks > 0)
				return;
			Talk.SetActive (false);
			Title.SetActive (true);
			Title.transform.Find ("Label").GetComponent<UILabel>().text = Localization.Get("TUTORIAL_GATE_HIT2");
			nCurrentTime = System.DateTime.Now.Ticks;
			nCurrentTime += 20000000;
			MonoSingleton<GameDataManager>.inst.Tutorial_State = 52;
		} else if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 52) {
			if (nCurrentTime - System.DateTime.Now.Ticks > 0)
				return;
			Title.transform.Find ("Label").GetComponent<UILabel>().text = Localization.Get("TUTORIAL_GATE_HIT3");
			nCurrentTime = System.DateTime.Now.Ticks;
			nCurrentTime += 20000000;
			MonoSingleton<GameDataManager>.inst.Tutorial_State = 53;
		} else if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 53) {
			if (nCurrentTime - System.DateTime.Now.Ticks > 0)
				return;
			Title.transform.Find ("Label").GetComponent<UILabel>().text = Localization.Get("TUTORIAL_GATE_HIT4");
			nCurrentTime = System.DateTime.Now.Ticks;
			// This deadline is 3 seconds, one second longer than the earlier message steps.
			nCurrentTime += 30000000;
			Hand.SetActive (true);
			// The tween is reset before its endpoints change, so PlayForward replays it between
			// the new from and to values.
			Hand.GetComponent<TweenPosition> ().ResetToBeginning ();
			Hand.GetComponent<TweenPosition> ().from = new Vector2 (-340f, -60f);
			Hand.GetComponent<TweenPosition> ().to = new Vector2 (-340f, -80f);
			Circle2.SetActive (true);
			Circle2.GetComponent<TweenScale> ().ResetToBeginning ();
			Circle2.GetComponent<TweenScale> ().PlayForward ();
			Hand.GetComponent<TweenPosition> ().PlayForward ();
			Time.timeScale = 1.3f;
			MonoSingleton<GameDataManager>.inst.Tutorial_State = 54;
		} else if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 54) {
			if (nCurrentTime - System.DateTime.Now.Ticks > 0)
				return;
			Hand.SetActive (false);
			Circle2.SetActive (false);
			// The hint is cleared and control returns to the saved state.
			MonoSingleton<GameDataManager>.inst.Tutorial_State = MonoSingleton<GameDataManager>.inst.Tutorial_State_Backup;
		}
	}

	/// <summary>
	/// WaitForSeconds counts scaled time, so these waits (2+2+1+1+2 = 8 seconds at timeScale 1) run
	/// 1.3 times faster at 1.3 and never finish while timeScale is 0.
	/// </summary>
	IEnumerator Wait_Zach() {
		yield return new WaitForSeconds ( 2f );
		Talk.transform.Find ("Label").GetComponent<UILabel>().fontSize = 30;
		Talk.transform.Find ("Label").GetComponent<UILabel>().text = Localization.Get("TUTORIAL_TALK3");
		yield return new WaitForSeconds ( 2f );
		Talk.transform.Find ("Label").GetComponent<UILabel>().text = Localization.Get("TUTORIAL_TALK4");

		yield return new WaitForSeconds ( 1f );
		// Enemy respawning is started partway through the dialogue.
		MonoSingleton<GameInterface>.inst.Enemy_Respawn_Start ();

		yield return new WaitForSeconds ( 1f );

		// State 16 has no Update branch, so Update stays idle while the last message shows.
		MonoSingleton<GameDataManager>.inst.Tutorial_State = 16;
		Talk.transform.Find ("Label").GetComponent<UILabel>().fontSize = 30;
		Talk.transform.Find ("Label").GetComponent<UILabel>().text = Localization.Get("TUTORIAL_TALK5");
		yield return new WaitForSeconds ( 2f );
		Talk.SetActive (false);
		// State 3 has no Update branch either, so the back-action prompt waits for the state to be
		// changed elsewhere.
		MonoSingleton<GameDataManager>.inst.Tutorial_State = 3;
		Title.transform.Find("Label").GetComponent<UILabel>().text = Localization.Get("TUTORIAL_BACK");
		Hand.SetActive (true);
		Hand.GetComponent<TweenPosition> ().ResetToBeginning ();
		Hand.GetComponent<TweenPosition> ().from = new Vector2 (-340f, -60f);
		Hand.GetComponent<TweenPosition> ().to = new Vector2 (-340f, -80f);
		Circle2.SetActive (true);
		Circle2.GetComponent<TweenScale> ().PlayForward ();
		Hand.GetComponent<TweenPosition> ().PlayForward ();
		// Game time is slowed to a tenth while the player is prompted.
		Time.timeScale = 0.1f;
	}
}
