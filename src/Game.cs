using UnityEngine;
using System;

using UnityEngine.UI;
using UnityEngine.Advertisements;

public class Game : MonoBehaviour 
{	
	public static Game Instance;

	public enum GameState
	{
		None,
		Action,
		Game,
		Pause,
		Lose
	}
	public GameState state;

	public GameObject gameGUI;
	public GameObject pauseGUI;
	public GameObject loseGUI;
	public GameObject actionGUI;

	public Image attackButtonSprite;

	public Image healthBar;
	public Image redRect;
	public Image satietyBar;

	public UITween healthBarTweener;
	public GameObject healthBarHighlight;
        
	public UITween satietyBarTweener;
	public GameObject satietyBarHighlight;

	public EasyJoystick joystick;

	public Button attackButton;
	public Button jumpButton;

	public Button healthButton;
	public Button satietyButton;

	public Button daggerButton;
	public Button hammerButton;
	public Button axeButton;
	public Button spearButton;

	public GameObject ebanner;
	private bool ebannerShowed;
	private float ebannerTimer;

	public float winAndLoseTimeScale = 1f; 

	private void Awake() 
	{
		Instance = this;
		state = GameState.None;
		ebannerTimer = 4f;
		ebannerShowed = false;
	}

	private void Start () 
	{
		MusicPlayer.Instance.MinVolume();

		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
	}
	
	// Update is called once per frame
	private void Update () 
    {	
		if(!ebannerShowed)
        {
			ebannerTimer -= Time.unscaledDeltaTime;
			if(ebannerTimer < 0)
            {
				state = GameState.None;
				ebanner.SetActive(true);
				ebannerShowed = true;
            }
        }

		switch (state)
		{
			case GameState.None:

				if(Time.timeScale > 0.00001f)
				{
					Time.timeScale = 0.0f;
				}			

				break;

			case GameState.Action:

				if(Time.timeScale < 0.99999f)
				{
					Time.timeScale = 1.0f;
				}
				break;

			case GameState.Game:

				if(Time.timeScale < 0.99999f)
				{
					Time.timeScale = 1.0f;
				}

				if(Input.GetKeyDown(KeyCode.Escape))
				{
					Pause();
				}

				break;

			case GameState.Pause:
				
				if(Time.timeScale > 0.00001f)
				{
					Time.timeScale = 0.0f;
				}

				if (Input.GetKeyDown (KeyCode.Escape))
				{
					Play();
				}

				break;

			case GameState.Lose:
				
				Time.timeScale = winAndLoseTimeScale;

				#if UNITY_ANDROID || UNITY_IOS
				if(Input.GetKeyDown(KeyCode.Escape))
				{
					LoadMenu();	
				}	
				#endif	
				break;
		}

		ShowGUI();
		
	}

	private void FixedUpdate () 
	{	
	}

	private void ShowGUI()
	{
		ShowSomeGUI(GameState.Game, gameGUI);
		ShowSomeGUI(GameState.Pause, pauseGUI);
		ShowSomeGUI(GameState.Lose, loseGUI);
		ShowSomeGUI(GameState.Action, actionGUI);
	}

	private void ShowSomeGUI(GameState _state, GameObject _gui)
	{
		if(state == _state && !_gui.activeSelf)
		{
			_gui.SetActive(true);
		}else if (state != _state && _gui.activeSelf)
		{
			_gui.SetActive(false);
		}
	}

	public void Lose()
	{
		if(state != GameState.Lose)
		{
			state = GameState.Lose;
			ShowAd(LoseCallbackhanler);
		}
	}

	public void Play()
	{
		UISounds.PlayClick();
		state = GameState.Game;
	}

	public void Pause()
	{	
		UISounds.PlayClick();
		state = GameState.Pause;

		if(UnityEngine.Random.Range(0f, 1f) > 0.5f)
		{
			ShowAdOnPause();
		}
	}

	public void Restart()
	{	
		UISounds.PlayClick();
		
		Application.LoadLevel("Loading");
	}

	public void LoadMenu()
	{
		UISounds.PlayClick();
		
		Application.LoadLevel("MainMenu");
	}

	public void ShowAd(Action<ShowResult> callbackF)
	{
		var options = new ShowOptions { resultCallback = callbackF};
		
		if (Advertisement.IsReady("rewardedVideo"))
		{
			Advertisement.Show("rewardedVideo", options);
		} 
	}

	public void ShowAdOnPause()
	{
		var options = new ShowOptions { resultCallback = null};
		
		if (Advertisement.IsReady("video"))
		{
			Advertisement.Show("video", options);
		}
	}

	private void LoseCallbackhanler (ShowResult result)
	{
		switch (result)
		{
			case ShowResult.Finished:
				Instance.state = GameState.None;
				MusicPlayer.Instance.Pause();
				break;
			case ShowResult.Skipped:
				break;
			case ShowResult.Failed:
				break;
		}
		Instance.state = GameState.Lose;
		MusicPlayer.Instance.Play();
		MusicPlayer.Instance.MaxVolume();
	}
}
