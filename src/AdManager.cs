/*
 * Each time the object is enabled, shows one entry of go_ads whose object name AppJumpManager does
 * not report as installed. The starting slot rotates with a counter saved in PlayerPrefs under
 * ADCOUNT, which is raised by one afterwards.
 */
using UnityEngine;

public class AdManager : MonoBehaviour {

    public GameObject[] go_ads;

	void OnEnable () 
	{
        // go_ads needs at least one entry, because the modulo divides by its length. For example,
        // ADCOUNT 5 with 3 entries picks slot 2.
        int n = PlayerPrefs.GetInt("ADCOUNT", 0) % go_ads.Length;

        if(AppJumpManager.isInstalledApplication(go_ads[n].name) == false)
        {
            go_ads[n].SetActive(true);
        }
        else
        {
            // An even slot scans from the front and an odd one from the back; if every entry is
            // installed, nothing is shown.
            if(n%2==0)
            {
                for(int i=0; i<go_ads.Length; i++)
                {
                    if(AppJumpManager.isInstalledApplication(go_ads[i].name) == false)
                    {
                        go_ads[i].SetActive(true);
                        break;
                    }
                }
            }
            else
            {
                for(int i=go_ads.Length-1 ; i>=0; i--)
                {
                    if(AppJumpManager.isInstalledApplication(go_ads[i].name) == false)
                    {
                        go_ads[i].SetActive(true);
                        break;
                    }
                }
            }
        }

        int nAdCount = PlayerPrefs.GetInt("ADCOUNT", 0) + 1;
        PlayerPrefs.SetInt("ADCOUNT", nAdCount);
	}
}
