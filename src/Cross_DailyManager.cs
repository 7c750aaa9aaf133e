/*
 * Runs a seven-day daily bonus popup. Awake builds a DayObject for each day transform and fills in
 * its gold and day labels. OnEnable registers the back handler and calls InitDailyCheck, which
 * compares the current UTC time with the saved "DailyTime" and uses "DayCount" to mark days as
 * claimed, claimable or pending. GetButton pays the bonus, advances and saves the day count and
 * next date, redraws, and closes the popup. Update shows either a countdown to the next UTC
 * midnight or the claim text.
 */
using UnityEngine;
using System.Collections;
using System;
public class Cross_DailyManager : MonoBehaviour {

	public UILabel TimeLeftLabel;
    public Transform[] tDayObject;
    public UIEventListener Btn_EXIT;
    
    /// <summary>
    /// Indexed by the day count 0 to 6; GetButton pays sDailyBonus[nDayCount].
    /// </summary>
    private string[] sDailyBonus = new string[7] { "1000","1500","3000","5000","10000","20000","30000" };
    private DayObject[] pDayObject = new DayObject[7];
    private bool isRewardCheck;
    private int nDayCount;
    void Awake()
    {
        for (int i = 0; i < tDayObject.Length; i++)
        {
            pDayObject[i] = new DayObject();
            pDayObject[i].DayObjectSetting(tDayObject[i]);
            // "###,#" groups thousands, so 1000 shows as 1,000 with the culture's group separator.
            pDayObject[i].GoldLabel.text = int.Parse(sDailyBonus[i]).ToString("###,#");
            // The 1-based day number fills the localized "DAY" format.
            tDayObject[i].transform.Find("Day_Label").GetComponent<UILabel>().text = string.Format(Localization.Get("DAY",true), (i + 1));
        }
        Btn_EXIT.onClick = PopupOff;
    }

    void PopupOff(GameObject go){
		// PopupOff and BackPopupOff do the same work; both record "popupstate" as 2.
		MonoSingleton<GameDataManager>.inst.BackButtonEventRemove (BackPopupOff);
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay (GameDataManager.SfxAudioClipName.CLICK);
		this.gameObject.SetActive (false);
		PlayerPrefs.SetInt ("popupstate",2);
	}

	void BackPopupOff()
	{
		MonoSingleton<GameDataManager>.inst.BackButtonEventRemove (BackPopupOff);
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay (GameDataManager.SfxAudioClipName.CLICK);
		this.gameObject.SetActive (false);
		PlayerPrefs.SetInt ("popupstate",2);
	}

	void OnEnable()
	{
		MonoSingleton<GameDataManager>.inst.BackButtonEventAdd (BackPopupOff);
		InitDailyCheck ();
	}


	void Update ()
    {
        if (!isRewardCheck)
        {
            // Shows the time left until the next UTC midnight; at exactly 21:30:15 UTC this gives
            // 2, 29 and 45.
            TimeLeftLabel.text = string.Format(Localization.Get("DailyBonusTime",true), 
                                               (DateTime.UtcNow.Date.AddDays(1) - DateTime.UtcNow).Hours, 
                                               (DateTime.UtcNow.Date.AddDays(1) - DateTime.UtcNow).Minutes,
                                               (DateTime.UtcNow.Date.AddDays(1) - DateTime.UtcNow).Seconds);
        }
        else
        {
            TimeLeftLabel.text = Localization.Get("DAILY_GET",true);
        }

    }

    void InitDailyCheck()
    {

		DateTime _nowTime = DateTime.UtcNow;
		DateTime _getStartTime = _nowTime;
        _getStartTime = _getStartTime.AddDays (1);

        // When nothing has been saved yet, the default string is parsed, so a first run counts as
        // claimable.
        DateTime _dailyTime = Convert.ToDateTime (PlayerPrefs.GetString ("DailyTime","2018-01-01"));
        nDayCount = PlayerPrefs.GetInt ("DayCount",0);
        // A day becomes claimable once the current time passes the saved date, which GetButton
        // sets to the day after the claim.
        if ( _nowTime > _dailyTime ) {
			// Exit is hidden while a reward is waiting.
			Btn_EXIT.gameObject.SetActive (false);
            // After the seventh claim the count of 7 wraps to 0, so the cycle restarts at day 1.
            if(nDayCount > 6)
            {
                nDayCount = 0;
            }
            // With a count of 3, days 0–2 show REWAREDED, day 3 gets the active GET button, and
            // days 4–6 show NOGET.
            for (int i=0;i<pDayObject.Length;i++)
            {
                if(i<nDayCount)
                {
                    pDayObject[i].Rewarded.SetActive(true);
                    pDayObject[i].GetButton.gameObject.SetActive(false);
                    pDayObject[i].Get.SetActive(false);
				}
                else if(i == nDayCount)
                {
                    pDayObject[i].Rewarded.SetActive(false);
                    pDayObject[i].GetButton.gameObject.SetActive(true);
                    pDayObject[i].Get.SetActive(false);
                    pDayObject[i].GetButton.onClick = GetButton;
				}
                else
                {
                    pDayObject[i].Rewarded.SetActive(false);
                    pDayObject[i].GetButton.gameObject.SetActive(false);
                    pDayObject[i].Get.SetActive(true);


				}

            }
				isRewardCheck = true;

		}
        else
		{
			// Nothing is claimable yet: claimed days are marked, the rest show NOGET, and Exit is
			// shown.
			Btn_EXIT.gameObject.SetActive (true);
			for (int i=0;i<pDayObject.Length;i++)
			{
				if(i<nDayCount)
				{
					pDayObject[i].Rewarded.SetActive(true);
					pDayObject[i].GetButton.gameObject.SetActive(false);
					pDayObject[i].Get.SetActive(false);
				}
				else
				{
					pDayObject[i].Rewarded.SetActive(false);
					pDayObject[i].GetButton.gameObject.SetActive(false);
					pDayObject[i].Get.SetActive(true);


				}

			}
            isRewardCheck = false;
        }
    }
    /// <summary>
    /// Pays the bonus for nDayCount, then stores nDayCount+1 and tomorrow's short date string; a
    /// count of 2 pays 3000 and saves 3. The InitDailyCheck rerun then sees a future date and
    /// switches to the no-claim layout.
    /// </summary>
    void GetButton(GameObject go)
    {
        MonoSingleton<Cross_WorldMapManager>.inst.DailyAlarm.SetActive(false);
		DateTime _nowTime = DateTime.UtcNow;
		DateTime _getStartTime = DateTime.UtcNow;
		_getStartTime = _getStartTime.AddDays (1);
        MoneyData.SetValue(sDailyBonus[nDayCount]);
		PlayerPrefs.SetInt("DayCount", nDayCount + 1);
		PlayerPrefs.SetString("DailyTime", _getStartTime.ToShortDateString());
        PlayerPrefs.Save();
		MonoSingleton<GameDataManager>.inst.Save_Daily_Info();
		MonoSingleton<GameDataManager>.inst.SfxSoundPlay (GameDataManager.SfxAudioClipName.CLICK);
		InitDailyCheck ();
		// The first claim only sets "FirstDaily"; later claims start DailyWait when "admob1" is 1.
		if (PlayerPrefs.GetInt ("FirstDaily", 0) != 0) {
			if (PlayerPrefs.GetInt("admob1",0) == 1) {
				StartCoroutine ("DailyWait");
			}
		} else {
			PlayerPrefs.SetInt ("FirstDaily", 1);
		}
		BackPopupOff ();
	}

	IEnumerator DailyWait()
	{
		yield return new WaitForSeconds (1F);
		MonoSingleton<AdmobManager>.inst.AdmobOn ();
	}


    /// <summary>
    /// Holds one day's children, looked up by the names REWAREDED (claimed mark), NOGET (not yet),
    /// GET (claim button) and GoldLabel; the child objects must carry exactly these names.
    /// </summary>
    class DayObject
    {
        public void DayObjectSetting(Transform tDayObject)
        {
            Rewarded = tDayObject.Find("REWAREDED").gameObject;
            Get = tDayObject.Find("NOGET").gameObject;
            GetButton = tDayObject.Find("GET").GetComponent<UIEventListener>();
            GoldLabel = tDayObject.Find("GoldLabel").GetComponent<UILabel>();

        }
        public GameObject Rewarded;
        public GameObject Get;
        public UIEventListener GetButton;
        public UILabel GoldLabel;
    }
}
