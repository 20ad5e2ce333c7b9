/*
 * Builds every menu screen and in-game overlay from prefabs once, then decides which of them are
 * active as the player moves between screens. A single lazily created instance holds all state,
 * and InitUI must run before any other method because it fills the arrays and finds the truck and
 * UI camera. SwitchScreens records the new screen, sets the back button's return target, lets
 * SwitchGUIStuff adjust the overlays, and finally activates only the matching menu. Overlays sit
 * at fixed slots in _gameGUI, and the small show/hide helpers toggle those slots singly or in
 * pairs. The truck methods start transitions and play the matching swipe sounds.
 */
using UnityEngine;
using ALRITRA.Engine.Audio;

namespace ALRITRA.Engine.Gfx
{
	public class ScreenManager
	{
		/// <summary>
		/// Last value passed to SwitchScreens; it reads as Main (0) until the first call.
		/// </summary>
		private UIScreen _thisScreen;

		/// <summary>
		/// Indexed by the UIScreen byte value: ten slots cover Main (0) through Credits (9), so
		/// Game (10) has no menu object.
		/// </summary>
		private GameObject[] _menuScreens;
		/// <summary>
		/// Fixed slots: 0 currency bar, 1 runner bar, 2 help button, 3 scan button, 4 buy-character
		/// screen, 5 options button, 6 level-up help, 7 bonus game.
		/// </summary>
		private GameObject[] _gameGUI;
		private TruckTransition truck;
		private float aspectRatio;

		private static ScreenManager instance;
		/// <summary>
		/// Chosen by exact name match in InitUI; RecalcScale divides by its orthographicSize, so it
		/// relies on such a camera existing.
		/// </summary>
		private Camera UICam;



		/// <summary>
		/// Protected, so instances come from the Instance property.
		/// </summary>
		protected ScreenManager ()
		{}

		public void InitUI()
		{
			aspectRatio = Camera.mainCamera.aspect;
			// Needs a scene object named "Truck" that carries a TruckTransition component.
			truck = GameObject.Find ("Truck").GetComponent<TruckTransition>();
			for(int i=0; i<Camera.allCameras.Length; i++)
			{
				if(Camera.allCameras[i].name.Equals("UI Camera"))
				{
					UICam = Camera.allCameras[i];
					break;
				}
			}
			_menuScreens = new GameObject[10];
			_gameGUI = new GameObject[8];
			_menuScreens[(byte)UIScreen.Main] = (GameObject)MonoBehaviour.Instantiate(Resources.Load ("Prefabs/MainMenu"), Vector3.zero, Quaternion.identity);
			_menuScreens[(byte)UIScreen.CharSelect] = (GameObject)MonoBehaviour.Instantiate(Resources.Load ("Prefabs/CharMenu"), Vector3.zero, Quaternion.identity);
			_menuScreens[(byte)UIScreen.LevelUp] = (GameObject)MonoBehaviour.Instantiate(Resources.Load ("Prefabs/LevelUpMenu"), Vector3.zero, Quaternion.identity);
			_menuScreens[(byte)UIScreen.Scan] = (GameObject)MonoBehaviour.Instantiate(Resources.Load ("Prefabs/ScanMenu"), Vector3.zero, Quaternion.identity);
			_menuScreens[(byte)UIScreen.Pause] = (GameObject)MonoBehaviour.Instantiate(Resources.Load ("Prefabs/PauseMenu"), Vector3.zero, Quaternion.identity);
			_menuScreens[(byte)UIScreen.Results] = (GameObject)MonoBehaviour.Instantiate(Resources.Load ("Prefabs/ResultsMenu"), Vector3.zero, Quaternion.identity);
			_menuScreens[(byte)UIScreen.BuySoftCoins] = (GameObject)MonoBehaviour.Instantiate(Resources.Load ("Prefabs/BuySoftMenu"), Vector3.zero, Quaternion.identity);
			_menuScreens[(byte)UIScreen.BuyPooeyCoins] = (GameObject)MonoBehaviour.Instantiate(Resources.Load ("Prefabs/BuyHardMenu"), Vector3.zero, Quaternion.identity);
			_menuScreens[(byte)UIScreen.Options] = (GameObject)MonoBehaviour.Instantiate(Resources.Load ("Prefabs/OptionsMenu"), Vector3.zero, Quaternion.identity);
			_menuScreens[(byte)UIScreen.Credits] = (GameObject)MonoBehaviour.Instantiate(Resources.Load ("Prefabs/CreditsScreen"), Vector3.zero, Quaternion.identity);
			_gameGUI[0] = (GameObject)MonoBehaviour.Instantiate(Resources.Load ("Prefabs/CurrencyUI"), Vector3.zero, Quaternion.identity);
			_gameGUI[1] = (GameObject)MonoBehaviour.Instantiate(Resources.Load ("Prefabs/RunnerUI"), Vector3.zero, Quaternion.identity);
			_gameGUI[2] = (GameObject)MonoBehaviour.Instantiate(Resources.Load ("Prefabs/HelpButton"), Vector3.zero, Quaternion.identity);
			_gameGUI[3] = (GameObject)MonoBehaviour.Instantiate(Resources.Load ("Prefabs/ScanButton"), Vector3.zero, Quaternion.identity);
			_gameGUI[4] = (GameObject)MonoBehaviour.Instantiate(Resources.Load ("Prefabs/BuyCharacterScreen"), Vector3.zero, Quaternion.identity);
			_gameGUI[5] = (GameObject)MonoBehaviour.Instantiate(Resources.Load ("Prefabs/OptionsButton"), Vector3.zero, Quaternion.identity);
			_gameGUI[6] = (GameObject)MonoBehaviour.Instantiate(Resources.Load ("Prefabs/LevelUpHelp"), Vector3.zero, Quaternion.identity);
			_gameGUI[7] = (GameObject)MonoBehaviour.Instantiate(Resources.Load ("Prefabs/BonusGameUI"), Vector3.zero, Quaternion.identity);
			
			// Multiplies each prefab's scale by the main camera's orthographic size, e.g. scale 1
			// with size 5 becomes 5.
			for(int i = 0; i < _menuScreens.Length; i++)
			{
				_menuScreens[i].transform.localScale *= Camera.main.orthographicSize;
			}
			for(int i = 0; i < _gameGUI.Length; i++)
			{
				_gameGUI[i].transform.localScale *= Camera.main.orthographicSize;
			}
			
			// Runs last, so the truck enters only after every screen exists.
			TruckOn();
		}

		public static ScreenManager Instance
		{
			get
			{
				if(instance == null) {
					instance = new ScreenManager();
				}
				return instance;
			}
		}

		public void TruckOn()
		{
			truck.BeginEnterTransition ();
			AudioManager.Instance.PlaySound(AudioManager.SoundFiles.SFX_MenuSwipeIn);
		}
		public void TruckZoomOut()
		{
			truck.ZoomThenExit ();
		}
		public void TruckMoveOff()
		{
			truck.BeginExitTransition ();
			AudioManager.Instance.PlaySound(AudioManager.SoundFiles.SFX_MenuSwipeOut);
		}

		/// <summary>
		/// Values 0 to 9 double as _menuScreens indices, so their order must match the array slots
		/// set in InitUI.
		/// </summary>
		public enum UIScreen : byte
		{
			Main = 0,
			CharSelect,
			LevelUp,
			Scan,
			Pause,
			Results,
			BuySoftCoins,
			BuyPooeyCoins,
			Options,
			Credits,
			Game
		}

		public void SwitchScreens(UIScreen nextScreen)
		{
			_thisScreen = nextScreen;
			// On the two buy screens GlobalReturnScreen is left untouched, so the back button
			// keeps the target set by the screen shown before.
			if(_thisScreen != UIScreen.BuyPooeyCoins && _thisScreen != UIScreen.BuySoftCoins)
			{
				switch(_thisScreen)
				{
				case UIScreen.CharSelect:
					BackButton.GlobalReturnScreen = BackButton.ReturnScreen.ToCharSelect;
					break;
				case UIScreen.LevelUp:
					BackButton.GlobalReturnScreen = BackButton.ReturnScreen.ToLevelUp;
					break;
				case UIScreen.Options:
					BackButton.GlobalReturnScreen = BackButton.ReturnScreen.ToOptions;
					break;
				case UIScreen.Credits:
					BackButton.GlobalReturnScreen = BackButton.ReturnScreen.ToCredits;
					break;
				case UIScreen.Pause:
					BackButton.GlobalReturnScreen = BackButton.ReturnScreen.ToPause;
					break;
				case UIScreen.Results:
					BackButton.GlobalReturnScreen = BackButton.ReturnScreen.ToResults;
					break;
				// Main, Scan and Game all fall here and return to character select.
				default:
					BackButton.GlobalReturnScreen = BackButton.ReturnScreen.ToCharSelect;
					break;
				}
			}
			// Re-enables every child under TextRendererParent except the one named "Run", whose
			// state is left as it was.
			if(_thisScreen == UIScreen.LevelUp)
			{
				Transform t =_menuScreens[(byte)_thisScreen].transform.FindChild("TextRendererParent");
				for(int i=0; i<t.childCount; i++)
				{
					if(t.GetChild (i).name.Equals("Run"))
					{
						continue;
					}
					t.GetChild(i).gameObject.SetActive(true);
				}
			}
			// Overlays are updated before the menu objects are toggled.
			SwitchGUIStuff(_thisScreen);
			// Activates only the slot equal to the enum value, e.g. Pause (4) turns on slot 4 and
			// turns off 0–3 and 5–9; Game (10) matches no slot, so every menu is turned off.
			for(int i = 0; i < _menuScreens.Length; i++)
			{
				if(((byte)_thisScreen) == i)
				{
					_menuScreens[i].SetActive(true);
					continue;
				}
				_menuScreens[i].SetActive(false);
			}
		}
		private void SwitchGUIStuff(UIScreen currentScreen)
		{
			// Game matches none of these branches, so its overlays keep whatever state they
			// already had.
			if(currentScreen == UIScreen.Main) //Main Menu
			{	
				HideTopBars ();
				HideScanHelp ();
				HideOptions ();
			}
			else if(currentScreen == UIScreen.BuyPooeyCoins || currentScreen == UIScreen.BuySoftCoins)
			{
				HideScanHelp ();
				HideOptions ();
			}
			else if(currentScreen == UIScreen.CharSelect)
			{
				HideScanHelp ();
				ShowOptions ();
				ChangeTopCurrencyBar(false);
			}
			else if(currentScreen == UIScreen.LevelUp)
			{
				// While a stat boost is running, the help and scan buttons stay hidden on the
				// level-up screen.
				if(TempStatBooster.Instance.IsBoosting)
				{
					HideScanHelp ();
				}
				else
				{
					ShowScanHelp ();
				}
				HideOptions ();
			}

			else if(currentScreen == UIScreen.Options)
			{
				HideScanHelp ();
				HideOptions ();
			}
			else if(currentScreen == UIScreen.Pause)
			{
				HideScanHelp ();
				HideOptions ();
			}
			else if(currentScreen == UIScreen.Results)
			{
				HideScanHelp ();
				HideOptions ();
			}
			else if(currentScreen == UIScreen.Scan)
			{
				HideScanHelp ();
				HideOptions ();
			}
		}

		public void HideTopBars()
		{
			_gameGUI[0].SetActive(false);
			_gameGUI[1].SetActive(false);
		}
		public void ShowBuyScanCharacter()
		{
			_gameGUI[4].SetActive(true);		
			ShowHelp ();
		}
		public void HideBuyScanCharacter()
		{
			_gameGUI[4].SetActive(false);
		}
		public void ShowHelpMenu()
		{
			// Places the help panel at the local origin at z = -4 before showing it.
			_gameGUI[6].transform.localPosition = new Vector3(0,0,-4);
			_gameGUI[6].SetActive (true);
		}
		public void HideHelpMenu()
		{
			_gameGUI[6].SetActive (false);
		}
		public void ShowBonusGame()
		{
			AudioManager.Instance.PlayBackgroundMusic(AudioManager.SoundFiles.BGM_Alt_Run);
			_gameGUI[7].SetActive (true);
			// Activation comes first because GetComponentInChildren skips inactive objects by
			// default; HideBonusGame likewise calls Hide before deactivating.
			_gameGUI[7].GetComponentInChildren<BonusGameUI>().Show();
		}
		public void HideBonusGame()
		{
			AudioManager.Instance.PlayBackgroundMusic(AudioManager.SoundFiles.BGM_Main_Menu);
			_gameGUI[7].GetComponentInChildren<BonusGameUI>().Hide();
			_gameGUI[7].SetActive (false);
		}
		/// <summary>
		/// Exactly one of the two top bars is left active: the runner bar when inRun is true, the
		/// currency bar otherwise.
		/// </summary>
		public void ChangeTopCurrencyBar(bool inRun)
		{
			if(!inRun)
			{
				_gameGUI[1].SetActive(false);
				_gameGUI[0].SetActive(true);
			}
			else
			{
				_gameGUI[0].SetActive(false);
				_gameGUI[1].SetActive(true);
			}
		}
		
		/// <summary>
		/// Shows the help button and hides the scan button in its place.
		/// </summary>
		public void ShowHelp()
		{
			_gameGUI[2].SetActive(true);
			_gameGUI[3].SetActive(false);
		}
		private void ShowScan()
		{
			_gameGUI[3].SetActive(true);
			_gameGUI[2].SetActive(false);
		}
		private void HideScanHelp()
		{
			_gameGUI[2].SetActive(false);
			_gameGUI[3].SetActive(false);
		}
		public void ShowScanHelp()
		{
			_gameGUI[2].SetActive(true);
			_gameGUI[3].SetActive(true);
		}

		public void HideOptions()
		{
			_gameGUI[5].SetActive(false);
		}

		private void ShowOptions()
		{
			_gameGUI[5].SetActive(true);
		}

		public void HideCreditsScreen()
		{
			_menuScreens[(byte)UIScreen.Credits].SetActive(false);
		}

		/// <summary>
		/// Returns null for Game or any value of 10 or more, because no slot exists for it.
		/// </summary>
		public GameObject GetScreen(UIScreen requestedScreen)
		{
			for(int i=0; i<_menuScreens.Length; i++)
			{
				if((byte)requestedScreen == i)
				{
					return _menuScreens[i];
				}
			}
			return null;
		}

		public void DisableScreens()
		{
			if(_thisScreen == UIScreen.Pause)
			{
				ChangeTopCurrencyBar (true);
			}
			// Both top bars end hidden whatever the branch above did, along with the help and scan
			// buttons.
			HideTopBars ();
			HideScanHelp ();
			for(int i=0; i<_menuScreens.Length; i++)
			{
				_menuScreens[i].SetActive(false);
			}
		}

		public UIScreen CurrentScreen
		{
			get
			{
				return _thisScreen;
			}
		}

		/// <summary>
		/// Divides the current scale by the UI camera's orthographic size, e.g. 5 with size 5 gives
		/// 1; each call divides again, so repeated calls compound.
		/// </summary>
		public void RecalcScale()
		{
			for(int i = 0; i < _menuScreens.Length; i++)
			{
				_menuScreens[i].transform.localScale /= UICam.orthographicSize;
			}
			for(int i = 0; i < _gameGUI.Length; i++)
			{
				_gameGUI[i].transform.localScale /= UICam.orthographicSize;
			}
		}

	}
}
