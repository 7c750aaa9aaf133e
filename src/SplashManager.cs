using UnityEngine;
using System.Collections;
using TapjoyUnity;

public class SplashManager : MonoBehaviour {

    public GameObject google_splash;
    public GameObject zenlalix_splash;
	

	public Camera splash_camera;

	// Use this for initialization
	void Start () {
	
        // Connect only when not already connected, since this scene can be loaded again.
        if( Tapjoy.IsConnected == false ) {
            Tapjoy.Connect();
        }
        // The ads object lives on across scenes, so it is connected once, here at the start.
        MonoSingleton<AdmobManager>.inst.Admob_Connect();

    }
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Hands over from the first splash to the second; the camera goes black so the fade-in starts
    /// from black.
    /// </summary>
    public void Google_Splash_End()
    {
        google_splash.SetActive(false);
        splash_camera.backgroundColor = Color.black;
        // Reset first so the alpha tween replays from its start value even if it already ran.
        zenlalix_splash.GetComponent<TweenAlpha>().ResetToBeginning();
        zenlalix_splash.GetComponent<TweenAlpha>().PlayForward();
    }

    public void Splash_End()
    {
        StartCoroutine("GoTitle");    
    }

    IEnumerator GoTitle()
    {
        // Short pause before the async load of the "Title" scene.
        yield return new WaitForSeconds(0.2f);
        Application.LoadLevelAsync("Title");
    }
}
