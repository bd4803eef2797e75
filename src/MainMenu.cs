/*
 * Runs the main menu scene. Start sets the paired on/off sound and music buttons from the Sounds
 * flags, resets the time scale, applies the music setting at full volume and keeps the screen
 * awake. Update tries one "video" ad after about ten seconds and quits on Escape. Each button
 * handler flips a Sounds flag and swaps which button of its pair is visible. Play loads the
 * "Loading" scene.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.Advertisements;

public class MainMenu : MonoBehaviour 
{

	public GameObject soundButtonOn;
	public GameObject soundButtonOff;
	public GameObject musicButtonOn;
	public GameObject musicButtonOff;

	private bool adShowed = false;
	private float timer = 0f;

	private void Awake () 
	{	
	
	}
	private void Start () 
	{

		soundButtonOn.SetActive(Sounds.SoundEnabled);
		soundButtonOff.SetActive(!Sounds.SoundEnabled);

		musicButtonOn.SetActive(Sounds.MusicEnabled);
		musicButtonOff.SetActive(!Sounds.MusicEnabled);

		Time.timeScale = 1f;
        MusicPlayer.Instance.Enabled(Sounds.MusicEnabled);

		MusicPlayer.Instance.MaxVolume();

		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	private void Update () 
	{
		if(!adShowed)
		{
			// The timer is checked before it grows, so the ad is tried on the first frame after
			// more than 10 seconds of scaled time; adShowed stops any retry even if no ad was
			// ready.
			if(timer > 10f)
			{	
				ShowAd();
				adShowed = true;
			}
			timer += Time.deltaTime;
		}

		if(Input.GetKeyUp(KeyCode.Escape))
		{
			Application.Quit();
		}

	}

	public void OnPlayButton()
	{
		UISounds.PlayClick();

		Application.LoadLevel("Loading");
	}

	public void OnSoundOnButton()
	{
		// The flag is cleared before the click, so PlayClick sees sound as off and stays silent;
		// OnSoundOffButton sets it first so its click is heard.
		Sounds.SoundEnabled = false;

		UISounds.PlayClick();

		soundButtonOn.SetActive(false);
		soundButtonOff.SetActive(true);
	}

	public void OnSoundOffButton()
	{	
		Sounds.SoundEnabled = true;

		UISounds.PlayClick();

		soundButtonOn.SetActive(true);
		soundButtonOff.SetActive(false);
	}

	public void OnMusicOnButton()
	{
		UISounds.PlayClick();

		musicButtonOn.SetActive(false);
		musicButtonOff.SetActive(true);

		Sounds.MusicEnabled = false;
		MusicPlayer.Instance.Enabled(false);
	}

	public void OnMusicOffButton()
	{
		UISounds.PlayClick();

		musicButtonOn.SetActive(true);
		musicButtonOff.SetActive(false);

		Sounds.MusicEnabled = true;
		MusicPlayer.Instance.Enabled(true);
	}

//advertisment	
	private IEnumerator ShowAdOnStart()
	{
		yield return new WaitForSeconds(1.5f);
		ShowAd();
	}

	public void ShowAd()
    {
		var options = new ShowOptions { resultCallback = WaitingCallbackhanler };
		if (Advertisement.IsReady("video"))
       	{
            Advertisement.Show("video", options);
        }
    }

	private void WaitingCallbackhanler (ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
				MusicPlayer.Instance.Pause();
                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                break;
        }
		// This runs for every result, so the Pause on Finished is followed at once by Play.
		MusicPlayer.Instance.Play();
    }
}
