/*
 * A boost button for one stat. It is shown while a temporary boost is active and the stat's temp
 * level isn't 3, and it picks which help screen appears. A press spends a boost, sets the stat to
 * 3, hides the button and marks the stat on the UpgradeOverlay. While enabled, it hides when
 * OutOfBoostEvent is raised.
 */
using UnityEngine;
using StatIDs = ALRITRA.Engine.Player.Stats.StatIDs;
using ALRITRA.Engine.Player;
using ALRITRA.Engine;

namespace ALRITRA.Engine.Gfx
{
	public class StatBooster : Button
	{
		public StatIDs thisStat;
		public GameObject levelUpButton;
		
		void OnEnable()
		{
			bool boosting = TempStatBooster.Instance.IsBoosting;
			// Subscribed on each enable and removed in OnDisable, so enable cycles don't stack
			// duplicate handlers.
			TempStatBooster.Instance.OutOfBoostEvent += BoostWasReduced;
			
			if(boosting && (PlayerActions.Instance.tempStats.GetStatLevel( thisStat ) != 3))
			{
				collider.enabled = true;
				renderer.enabled = true;
				ScreenManager.Instance.ShowHelp();
			}
			else{
				collider.enabled = false;
				renderer.enabled = false;
				ScreenManager.Instance.ShowScanHelp();
			}
			
		}
		
		void OnDisable()
		{
			TempStatBooster.Instance.OutOfBoostEvent -= BoostWasReduced;
		}

		void BoostWasReduced()
		{
			collider.enabled = false;
			renderer.enabled = false;
		}

		void OnMouseDown()
		{
			TempStatBooster.Instance.ReduceBoostCount();
			PlayerActions.Instance.tempStats.SetStatLevel( thisStat, 3 );
			// Hides at once by disabling the collider, so the same button can't spend a second
			// boost.
			BoostWasReduced();
			UpgradeOverlay();
			
		}

		/// <summary>
		/// Marks this stat as boosted on the upgrade overlay.
		/// </summary>
		private void UpgradeOverlay()
		{

			// GameObject.Find only sees active objects; without an active UpgradeOverlay, the next
			// line throws.
			GameObject overlay = GameObject.Find ("UpgradeOverlay");
			UpgradeOverlay upOverlay = overlay.GetComponent<UpgradeOverlay>();
			upOverlay.SetBoostedIcon(thisStat);
		}
		
	}
}
