/*
 * Drives a run of play from start to reset. Start registers the static instance and caches the
 * stats and banner, and InitSpawnManager must run after it to find the countdown, prepare the
 * spawn engine, reset the run and start play at once. While the game is not stopped, Update ticks
 * the spawn engine, watches for a background transition and, outside the countdown and tutorial,
 * raises the speed every _milestoneTime seconds. StartGame can delay play behind a countdown
 * coroutine, and StopGame cancels it. ResetGame banks the coins collected, then either returns to
 * a menu screen or sets up a fresh run.
 */
#region Using Statements
using UnityEngine;
using System.Collections;

using ALRITRA.Engine.Player;
using ALRITRA.Engine.Gfx;
using ALRITRA.Engine.Audio;
#endregion

/// <summary>
/// This class handles spawning of all objects related to platforming.
/// </summary>
[System.Serializable]
public class SpawnManager : MonoBehaviour
{
	#region Public Fields
	public const float GROUND_TRACK_NUM = 0;
	/// <summary>
	/// Seconds of counted play between speed changes. At 0 the check in Update passes on every
	/// frame the timer runs, so the speed changes every frame.
	/// </summary>
	public float _milestoneTime = 0f;
	#endregion

	#region Privates Fields

	/// <summary>
	/// Counts only while the game runs and neither the countdown nor the tutorial is showing.
	/// </summary>
	private float _milestoneTimer = 0f;
    public SpawnEngine spawnEngine;
	private Countdown countdown;
	private PowerupBanner powerupBanner;
	private SessionStats sessionStats;
	private TextRenderer statsTextRenderer;

	public BackgroundHandler backgroundHandler;

	/// <summary>
	/// Set in Start, so it stays null until Start has run and then holds the last instance to
	/// start.
	/// </summary>
	protected static SpawnManager instance;

	/// <summary>
	/// Starts true so that Update does nothing, and never touches countdown, which stays null until
	/// InitSpawnManager runs. Only PerformPostCountdownActions clears it.
	/// </summary>
	private bool stopGame = true;
	/// <summary>
	/// NewGame clears this and ResetGame sets it again. While it is true, StartGame skips
	/// InitCharacter.
	/// </summary>
	private bool freshGame = true;

	/// <summary>
	/// Holds the coin count read in the last ResetGame, which survives Coin's own counter being
	/// cleared.
	/// </summary>
	public static int tempCollAmt = 0;

	#endregion

    #region public props
    /// <summary>
    /// Static, so the first ResetGame into Game in the process skips the ad banner and later ones
    /// may show it.
    /// </summary>
    private static bool firstTime = true;

		public static SpawnManager Instance
		{
				get
				{
						return instance;
				}
		}

		public PowerupBanner MainPowerupBanner
		{
				get
				{
						return powerupBanner;
				}
		}

		public void Start()
		{
			instance = this;
			sessionStats = GetComponent<SessionStats>();
			powerupBanner = GameObject.Find("PowerupBanner").GetComponent<PowerupBanner>();
		}

		/// <summary>
		/// Must follow Start. StartGame(false) runs PerformPostCountdownActions at once, so play
		/// begins with no countdown.
		/// </summary>
		public void InitSpawnManager()
		{
			countdown = GameObject.Find("Countdown").GetComponent<Countdown>();
			spawnEngine.InitSpawnEngine();
			NewGame();
			StartGame(false);
		}

		public bool FreshGame
		{
				get
				{
						return freshGame;
				}
		}

		public bool GameStopped
		{
				get
				{
						return stopGame;
				}
		}

		public SessionStats MainSessionStats
		{
				get
				{
						return sessionStats;
				}
		}

    #endregion
		/// <summary>
		/// Update this instance.
		/// </summary>
    private void Update()
    {
				if (!stopGame)
				{
					// The timer freezes during the countdown or tutorial, but Tick and the
					// transition check below still run every frame.
					if (!countdown.IsShowing() && !SpawnEngine.Instance.TutorialShowing)
						{
							_milestoneTimer += Time.deltaTime;
							if (_milestoneTimer >= _milestoneTime)
							{
								ChangeMilestone();
								// Resets to zero instead of subtracting, so the overshoot is
								// dropped. For example, with _milestoneTime 10 a timer of 10.03
								// goes back to 0, not 0.03.
								_milestoneTimer = 0f;
							}
						}

        		spawnEngine.Tick();

	        	CheckForTransition();

			}
    }

	private IEnumerator CountdownToGameplay(float time)
		{
			// This coroutine is stopped by StopAllCoroutines in StopGame, which keeps a pending
			// countdown from restarting play.
			yield return new WaitForSeconds(time);
			PerformPostCountdownActions();
		}

		public void PerformPostCountdownActions()
		{
				// Clearing this lets Update start ticking. It is the only place play resumes.
				stopGame = false;
				ScreenManager.Instance.ChangeTopCurrencyBar(true);
				if (PlayerActions.Instance.PausedGame)
				{
						PlayerActions.Instance.UnpausePlayer();
				}
		}

		public void StopGame()
		{
				stopGame = true;
				// A countdown still waiting would start play again; StartGame begins a new one.
				StopAllCoroutines();
				ScreenManager.Instance.HideTopBars();
		}

		public void StartGame(bool useCountdown)
    {
				// Skipped while freshGame is true, that is after ResetGame and before NewGame, and
				// skipped while the player is paused.
				if(!freshGame && !(PlayerActions.Instance.PausedGame))
				PlayerActions.Instance.InitCharacter();
	 		
				ScreenManager.Instance.DisableScreens();
				ScreenManager.Instance.TruckZoomOut();
				AudioManager.Instance.StopSound(AudioManager.SoundFiles.BGM_Main_Menu);
				AudioManager.Instance.PlayBackgroundMusic(AudioManager.SoundFiles.BGM_Run);
	
				if (useCountdown)
				{
					// Show returns the wait in seconds. stopGame stays true until the coroutine
					// calls PerformPostCountdownActions.
					float timeToCount = countdown.Show();
					StartCoroutine(CountdownToGameplay(timeToCount));

					ScreenManager.Instance.HideTopBars();
				}
				else
				{
					PerformPostCountdownActions();
				}
				
	  
    }

		public void StartGame()
		{
				StartGame(true);
		}

    /// <summary>
    /// Clears freshGame and resets the timer, stats, spawn engine, distances and background, then
    /// queues the tutorial on the object named Truck. This does not start play.
    /// </summary>
    public void NewGame()
    {
			_milestoneTimer = 0;
      freshGame = false;
			MainSessionStats.ResetStats();
      spawnEngine.ResetEngine();

			PlayerActions.Instance.ResetDistances();
			backgroundHandler.ResetHandler();

			ScreenManager.Instance.HideTopBars();
			TruckTransition truck = GameObject.Find("Truck").GetComponent<TruckTransition>();
			truck.QueueTutorial();
    }

	/// <summary>
	/// Leaves stopGame as it is. It only slows the spawn engine and shows the character select
	/// screen.
	/// </summary>
	public void ContinueGameWithNewChar()
	{
		_milestoneTimer = 0f;
		spawnEngine.SlowSpeedOnNewChar();
		ScreenManager.Instance.SwitchScreens(ScreenManager.UIScreen.CharSelect);
		ScreenManager.Instance.HideTopBars();
	}

    public void ResetGame(ScreenManager.UIScreen nextScreen)
    {
				// The count is read before ResetCollectAmount clears it, and the same amount is
				// awarded as standard currency.
				tempCollAmt = Coin.getTempCollectAmount();
				PlayerManager.Instance.GetInventory().AwardCurrency(Inventory.Currencies.Standard, Coin.getTempCollectAmount());
				Coin.ResetCollectAmount();
				ScreenManager.Instance.DisableScreens();

				// For any screen other than Game, the back button is set to return to character
				// select, and the character screen buttons are reset before switching.
				if (nextScreen != ScreenManager.UIScreen.Game)
				{
					ScreenManager.Instance.ChangeTopCurrencyBar(false);
				
					BackButton.GlobalReturnScreen = BackButton.ReturnScreen.ToCharSelect;
				
					GameObject charMenuObject = ScreenManager.Instance.GetScreen(ScreenManager.UIScreen.CharSelect);
					CharacterScreen charMenu = charMenuObject != null ? charMenuObject.GetComponent<CharacterScreen>() : null;
					if(charMenu != null)
					{
						charMenu.ResetAllButtons();
					}else{
						Debug.Log("ERROR. CANT FIND CHARSCREEN. SpawnManager.cs");
					}
					ScreenManager.Instance.SwitchScreens(nextScreen);
				}

				freshGame = true;
				_milestoneTimer = 0;
				PlayerActions.Instance.DisablePlayer();
				AudioManager.Instance.StopSound(AudioManager.SoundFiles.BGM_Run);
				AudioManager.Instance.PlayBackgroundMusic(AudioManager.SoundFiles.BGM_Main_Menu);
                if (nextScreen == ScreenManager.UIScreen.Game)
                {
                    // PlayerPrefs.GetInt returns 0 for a missing key, so the banner is only
                    // skipped when no_ads is stored as 1, or on the first call.
                    if (!firstTime && PlayerPrefs.GetInt("no_ads") != 1)
                    {
                        AdBinding.createAdBanner(false);
                    }
                    firstTime = false;
                    // Runs InitSpawnManager on the object named SpawnManager, which resets the run
                    // and starts play immediately without a countdown.
                    SpawnManager spawnManager = GameObject.Find("SpawnManager").GetComponent<SpawnManager>();
                    spawnManager.InitSpawnManager();
                    PlayerManager.Instance.Save();
                    PlayerActions.Instance.InitCharacter();
                    ScreenManager.Instance.DisableScreens();
                    PopupManager.Instance.DisablePopups();
                    ScreenManager.Instance.TruckZoomOut();
					TempStatBooster.Instance.ResetStatBoost();
					GameObject charMenuObject = ScreenManager.Instance.GetScreen(ScreenManager.UIScreen.CharSelect);
					CharacterScreen charMenu = charMenuObject != null ? charMenuObject.GetComponent<CharacterScreen>() : null;
					if (charMenu != null)
					{
						charMenu.ResetAllButtons();
					}
					else
					{
						Debug.Log("ERROR. CANT FIND CHARSCREEN. SpawnManager.cs");
					}
                }
    }

	/// <summary>
	/// Changes the milestone.
	/// </summary>
	private void ChangeMilestone()
	{
		spawnEngine.ChangeSpeed();
	}

	private void CheckForTransition()
	{
		// Checked on every running frame, including during the countdown and the tutorial.
		if (PlayerActions.Instance.GetTransitionDistance() <= 0)
		{
			backgroundHandler.BeginTransitionToNewBG();
		}
	}

	public bool IsPipeTransitionQueued()
	{
		return backgroundHandler.IsPipeTransitionQueued;
	}

	public BackgroundHandler GetBackgroundHandler()
	{
		return backgroundHandler;
	}
}
