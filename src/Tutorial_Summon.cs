/*
 * Runs one step of a game tutorial as a frame-driven state machine, keyed on the shared
 * GameDataManager.Tutorial_State value. Start shows summon-specific talk text and sets the state
 * to 21. Update then moves through timed steps: a pause, a unit title, an optional pointer hand,
 * enemy respawn, and a gate-hit sequence that freezes game time. Waits are deadlines in DateTime
 * ticks held in nCurrentTime. The FollowMeRemove coroutine forces the state to 29 after four
 * seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Tutorial_Summon : MonoBehaviour
{
	public GameObject Circle1;
	public GameObject Circle2;
	
	public GameObject Hand;
	
	public GameObject Title;
	public GameObject black;
	
	public GameObject Talk;
	
	/// <summary>
	/// Deadline in DateTime ticks (10,000,000 per second), so adding 10000000 * 2 sets it two
	/// seconds ahead. It follows the wall clock, not Time.timeScale, so waits still end while the
	/// game is paused.
	/// </summary>
	long nCurrentTime;
	
	/// <summary>
	/// Read once in Start and used to pick the talk and title texts for values 1 to 5. Any other
	/// value leaves the label text as it was.
	/// </summary>
	int nSummonType;
	
	// Use this for initialization
	void Start ()
	{
		Title.SetActive(false);
		
		// Setting 21 here makes the first Update start the two-second wait directly, skipping the
		// state 0 setup that this method has already done.
		MonoSingleton<GameDataManager>.inst.Tutorial_State = 21;
		Talk.SetActive(true);
		// 해당 텍스트 갖고 있는다.
		nSummonType = MonoSingleton<GameDataManager>.inst.Tutorial_Summon_Type;
		switch(nSummonType)
		{
		case 1:
			Talk.transform.Find("Label").GetComponent<UILabel>().text = Localization.Get("TUTORIAL_TALK6");
			break;
		case 2:
			Talk.transform.Find("Label").GetComponent<UILabel>().text = Localization.Get("TUTORIAL_TALK7");
			break;
		case 3:
			Talk.transform.Find("Label").GetComponent<UILabel>().text = Localization.Get("TUTORIAL_TALK8");
			break;
		case 4:
			Talk.transform.Find("Label").GetComponent<UILabel>().text = Localization.Get("TUTORIAL_TALK9");
			break;
		case 5:
			Talk.transform.Find("Label").GetComponent<UILabel>().text = Localization.Get("TUTORIAL_TALK10");
			break;
		}
			
		Hand.SetActive(false);
		Circle1.SetActive(false);
		Circle2.SetActive(false);
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Each frame handles at most one state. Values with no branch here, such as 23, 25 and 30,
		// make Update do nothing until Tutorial_State becomes a handled value.
		if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 0)
		{
			// State 0 repeats the Start setup and then rejoins the flow at 21, but leaves Circle2
			// as it is.
			Talk.SetActive(true);
			
			switch(nSummonType)
			{
			case 1:
				Talk.transform.Find("Label").GetComponent<UILabel>().text = Localization.Get("TUTORIAL_TALK6");
				break;
			case 2:
				Talk.transform.Find("Label").GetComponent<UILabel>().text = Localization.Get("TUTORIAL_TALK7");
				break;
			case 3:
				Talk.transform.Find("Label").GetComponent<UILabel>().text = Localization.Get("TUTORIAL_TALK8");
				break;
			case 4:
				Talk.transform.Find("Label").GetComponent<UILabel>().text = Localization.Get("TUTORIAL_TALK9");
				break;
			case 5:
				Talk.transform.Find("Label").GetComponent<UILabel>().text = Localization.Get("TUTORIAL_TALK10");
				break;
			}
				
			Hand.SetActive(false);
			Circle1.SetActive(false);
			
			MonoSingleton<GameDataManager>.inst.Tutorial_State = 21;
		}
		else if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 21)
		{
			MonoSingleton<GameDataManager>.inst.Tutorial_State = 22;
	        
			nCurrentTime = System.DateTime.Now.Ticks;
			// For example, if now is T ticks, the deadline is T + 20,000,000 ticks, which is two
			// seconds later.
			nCurrentTime += 10000000 * 2;
		}
		else if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 22)
		{
			// A positive difference means the deadline has not yet arrived, so the branch returns
			// and checks again next frame.
			if (nCurrentTime - System.DateTime.Now.Ticks > 0)
				return;
			
			Title.SetActive(true);
			Talk.SetActive(false);
			
			switch(nSummonType)
			{
			case 1:
				Title.transform.Find("Label").GetComponent<UILabel>().text = Localization.Get("TUTORIAL_UNIT1");
				break;
			case 2:
				Title.transform.Find("Label").GetComponent<UILabel>().text = Localization.Get("TUTORIAL_UNIT2");
				break;
			case 3:
				Title.transform.Find("Label").GetComponent<UILabel>().text = Localization.Get("TUTORIAL_UNIT3");
				break;
			case 4:
				Title.transform.Find("Label").GetComponent<UILabel>().text = Localization.Get("TUTORIAL_UNIT4");
				break;
			case 5:
				Title.transform.Find("Label").GetComponent<UILabel>().text = Localization.Get("TUTORIAL_UNIT5");
				break;
			}
			
			// State 23 has no branch in this script, so it stays idle until Tutorial_State is
			// changed to 24 or another handled value.
			MonoSingleton<GameDataManager>.inst.Tutorial_State = 23;
		}
		else if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 24)
		{
			Title.SetActive(true);
			
			// Only summon type 1 shows the highlight circle and the hand, which bobs from (470,
			// -60) to (470, -80). Other types show only the title.
			if (nSummonType == 1)
			{
				Title.transform.Find("Label").GetComponent<UILabel>().text = Localization.Get("TUTORIAL_TALK11");
				Circle1.SetActive(true);
				Circle1.GetComponent<TweenScale>().PlayForward();
				
				Hand.SetActive(true);
				Hand.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
				Hand.GetComponent<TweenPosition>().ResetToBeginning();
				Hand.GetComponent<TweenPosition>().from = new Vector2(470.0f, -60.0f);
				Hand.GetComponent<TweenPosition>().to = new Vector2(470.0f, -80.0f);
				
				Hand.GetComponent<TweenPosition>().PlayForward();
			}

			nCurrentTime = System.DateTime.Now.Ticks;
			nCurrentTime += 10000000 * 2;
			
			MonoSingleton<GameDataManager>.inst.Tutorial_State = 25;
			
			// 적군 나오기.
			MonoSingleton<GameInterface>.inst.Enemy_Respawn_Start();
			
			// Started by name. After four seconds it sets state 29 regardless of what the state is
			// at that moment.
			StartCoroutine("FollowMeRemove");
		}
		else if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 29)
		{
			Title.SetActive(false);
			Talk.SetActive(false);
			Circle1.SetActive(false);
			Hand.SetActive(false);
			
			MonoSingleton<GameDataManager>.inst.Tutorial_State = 30;
		}
		else if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 50)
		{
			// 성문 맞는 부분.
			Talk.SetActive(true);
			Talk.transform.Find("Label").GetComponent<UILabel>().text = Localization.Get("TUTORIAL_GATE_HIT1");
			
			nCurrentTime = System.DateTime.Now.Ticks;
			nCurrentTime += 10000000 * 2;
			
			// A time scale of 0 freezes scaled game time. The waits in states 51 to 54 compare
			// DateTime ticks, so they still finish.
			Time.timeScale = 0;
			MonoSingleton<GameDataManager>.inst.Tutorial_State = 51;
		}
		else if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 51)
		{
			if (nCurrentTime - System.DateTime.Now.Ticks > 0)
				return;

			Talk.SetActive(false);
			Title.SetActive(true);
			Title.transform.Find("Label").GetComponent<UILabel>().text = Localization.Get("TUTORIAL_GATE_HIT2");
			nCurrentTime = System.DateTime.Now.Ticks;
			nCurrentTime += 10000000 * 2;
			MonoSingleton<GameDataManager>.inst.Tutorial_State = 52;
		}
		else if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 52)
		{
			if (nCurrentTime - System.DateTime.Now.Ticks > 0)
				return;
			
			Title.transform.Find("Label").GetComponent<UILabel>().text = Localization.Get("TUTORIAL_GATE_HIT3");
			nCurrentTime = System.DateTime.Now.Ticks;
			nCurrentTime += 10000000 * 2;
			MonoSingleton<GameDataManager>.inst.Tutorial_State = 53;
		}
		else if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 53)
		{
			if (nCurrentTime - System.DateTime.Now.Ticks > 0)
				return;
			
			Title.transform.Find("Label").GetComponent<UILabel>().text = Localization.Get("TUTORIAL_GATE_HIT4");
			nCurrentTime = System.DateTime.Now.Ticks;
			// This step waits three seconds instead of two.
			nCurrentTime += 10000000 * 3;
			
			Hand.SetActive(true);
			Hand.GetComponent<TweenPosition>().ResetToBeginning();
			Hand.GetComponent<TweenPosition>().from = new Vector2(-340.0f, -60.0f);
			Hand.GetComponent<TweenPosition>().to = new Vector2(-340.0f, -80.0f);
			
			Circle2.SetActive(true);
			Circle2.GetComponent<TweenScale>().ResetToBeginning();
			Circle2.GetComponent<TweenScale>().PlayForward();
			
			Hand.GetComponent<TweenPosition>().PlayForward();
			
			// Restores game speed from the stored setting, which defaults to 1: 1 gives 1.0, 2
			// gives 1.3, and 4 gives 1.6. Any other stored value leaves timeScale at the 0 set in
			// state 50.
			switch( PlayerPrefs.GetInt("nSpeedNum", 1) )	// Read
			{
			case 1 :
				Time.timeScale = 1.0f;
				break;
			case 2 :
				Time.timeScale = 1.3f;
				break;
			case 4 :
				Time.timeScale = 1.6f;
				break;
			}
			
			MonoSingleton<GameDataManager>.inst.Tutorial_State = 54;
		}
		else if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 54)
		{
			if (nCurrentTime - System.DateTime.Now.Ticks > 0)
				return;
			
			Hand.SetActive(false);
			Circle2.SetActive(false);
			// Returns the tutorial to whatever state Tutorial_State_Backup holds. That value is
			// read here but never written in this script.
			MonoSingleton<GameDataManager>.inst.Tutorial_State = MonoSingleton<GameDataManager>.inst.Tutorial_State_Backup;
		}
	}
	
	
	IEnumerator FollowMeRemove()
	{
		// WaitForSeconds counts scaled time, so if timeScale is 0 the coroutine does not resume
		// until the scale is raised.
		yield return new WaitForSeconds(4.0f);
	
		Talk.SetActive(false);
		
		// On the next frame Update handles 29 by hiding all prompts and moving on to state 30.
		MonoSingleton<GameDataManager>.inst.Tutorial_State = 29;
	}
}
