/*
 * Shows the run button only when the selected character is unlocked, hiding its text with it. A
 * press starts a run: it may show an ad banner, initialises the SpawnManager, saves player data,
 * resets the character, hides screens and popups, zooms the camera out and resets potion boosts.
 */
using UnityEngine;
using Random = UnityEngine.Random;
using ALRITRA.Engine;
using System;
using ALRITRA.Engine.Player;
using ALRITRA.Engine.Localization;

namespace ALRITRA.Engine.Gfx
{
	public class RunButton : Button
	{
		public TextRenderer runText;

		void OnEnable()
		{
			AdBinding.destroyAdBanner();
			
			bool characterIsUnlocked = PlayerManager.Instance.SelectedCharacterStats.IsUnlocked;
			byte boughtFirstTime = DragStatRoll.FirstTimePlayer;
			byte selCharacter = (byte)PlayerManager.Instance.SelectedCharacter;
			bool showButton = true;
			
			if (!characterIsUnlocked)
			{
				showButton = false;
			}
			
			// Renderer and collider are switched together, so a hidden button also stops receiving
			// clicks.
			renderer.enabled = collider.enabled = showButton;
			runText.gameObject.SetActive( showButton );
		}
		
		public void EnableText()
		{
			runText.gameObject.SetActive( true );
		}

		/// <summary>
		/// Static, so only the first press in the whole session skips the banner; each later press
		/// shows it unless the no_ads preference is 1.
		/// </summary>
		static bool firstTime = true;
		void OnMouseDown()
		{
			base.OnMouseDown();
			
			// show ad banner
			if (!firstTime && PlayerPrefs.GetInt("no_ads") != 1)
			{
				AdBinding.createAdBanner(false);
			}
			
			firstTime = false;
	
			// Looked up by name on every press; with no active object named SpawnManager,
			// GetComponent is called on null and this line throws.
			SpawnManager spawnManager = GameObject.Find( "SpawnManager" ).GetComponent<SpawnManager>();
			spawnManager.InitSpawnManager();
			
			// Save cosmetics
			PlayerManager.Instance.Save();
			
			// set player starting state
			PlayerActions.Instance.InitCharacter();
			
		    // turn off UI popups
		    ScreenManager.Instance.DisableScreens();
			PopupManager.Instance.DisablePopups();
			
			// zoom out camera
			ScreenManager.Instance.TruckZoomOut();

			
			// Reset Potion State
			TempStatBooster.Instance.ResetStatBoost();
		}
	}
}
