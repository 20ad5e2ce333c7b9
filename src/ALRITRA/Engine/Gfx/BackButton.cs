/*
 * Returns the player from the current menu. On the coin purchase screens, a static return target
 * shared by every back button decides the destination; every other screen goes to character select
 * after the selected character's button is reset. While a stat boost is active the button hides
 * itself and its collider, so it cannot be clicked.
 */
using UnityEngine;
using ALRITRA.Engine.Player;
using ALRITRA.Engine.Gfx;

namespace ALRITRA.Engine.Gfx
{
	public class BackButton : Button
	{
		public enum ReturnScreen
		{
			ToCharSelect = 0,
			ToLevelUp = 1,
			ToRunner = 2,
			ToOptions = 3,
			ToCredits = 4,
			ToPause = 5,
			ToResults = 6,
		}

		/// <summary>
		/// Being static, a value set through the property is seen by every instance; OnMouseDown
		/// resets it to ToRunner after each use from a purchase screen.
		/// </summary>
		private static ReturnScreen globalReturnScreen = ReturnScreen.ToLevelUp;

		public static ReturnScreen GlobalReturnScreen {
			get { return globalReturnScreen; }
			set
			{
				globalReturnScreen = value;
			}
		}

		void OnEnable()
		{
			if(TempStatBooster.Instance.IsBoosting)
			{
				renderer.enabled = false;
				// Disabling the collider also stops Unity from sending OnMouseDown to this object.
				collider.enabled = false;
			}
			else
			{
				renderer.enabled = true;
				collider.enabled = true;
			}
		}

		protected override void OnMouseDown ()
		{
			//Sends us back to a menu based on what screen you are currently on

			//special case that loops us back to the buy/scan character screen
			ScreenManager.UIScreen currScreen = ScreenManager.Instance.CurrentScreen;

			if (currScreen == ScreenManager.UIScreen.BuyPooeyCoins || currScreen == ScreenManager.UIScreen.BuySoftCoins)
			{
				// The target is copied first because the field is overwritten on the next line,
				// before the switch reads it.
				ReturnScreen tempGlobalReturnScreen = globalReturnScreen;

				//reset globalReturnScreen to ToRunner
				//this prevents issues with buying/purchasing from the runner
				globalReturnScreen = ReturnScreen.ToRunner;

				switch (tempGlobalReturnScreen)
				{
					case ReturnScreen.ToLevelUp:
						ScreenManager.Instance.SwitchScreens( ScreenManager.UIScreen.LevelUp);
						break;
					case ReturnScreen.ToOptions:
						ScreenManager.Instance.SwitchScreens( ScreenManager.UIScreen.Options);
						break;
					case ReturnScreen.ToCredits:
						ScreenManager.Instance.SwitchScreens( ScreenManager.UIScreen.Credits);
						break;
					case ReturnScreen.ToPause:
						ScreenManager.Instance.SwitchScreens( ScreenManager.UIScreen.Pause);
						break;
					case ReturnScreen.ToResults:
						ScreenManager.Instance.SwitchScreens( ScreenManager.UIScreen.Results);
						break;
					case ReturnScreen.ToRunner:

						SpawnManager.Instance.StartGame();
						break;
					// ToCharSelect has no case of its own, so it lands here along with any
					// unlisted value.
					default:
						CharacterScreen cs = ScreenManager.Instance.GetScreen(ScreenManager.UIScreen.CharSelect).GetComponent<CharacterScreen>();
						cs.ResetCharacterButton(PlayerManager.Instance.SelectedCharacter);
                        ScreenManager.Instance.HideBuyScanCharacter();
                        ScreenManager.Instance.SwitchScreens(ScreenManager.UIScreen.CharSelect);
						break;
				}
			}
			else
			{
				CharacterScreen cs = ScreenManager.Instance.GetScreen(ScreenManager.UIScreen.CharSelect).GetComponent<CharacterScreen>();
				cs.ResetCharacterButton(PlayerManager.Instance.SelectedCharacter);
                ScreenManager.Instance.HideBuyScanCharacter();
                ScreenManager.Instance.SwitchScreens(ScreenManager.UIScreen.CharSelect);
			}

			Audio.AudioManager.Instance.PlaySound(Audio.AudioManager.SoundFiles.SFX_MenuBCK);
		}
	}
}
