/*
 * Buys the next level of whichever stat roll was last clicked, charging standard currency, or
 * grants a free first level. A roll click (RollClickEvent) shows the button and its text and
 * stores the stat id. Releasing the mouse runs the purchase, then raises this class's
 * OnResetApplyPress so that ResetButton hides itself, and then hides this button and the price
 * label. ResetButton's own event hides it the same way.
 */
using UnityEngine;
using ALRITRA.Engine.Gfx;
using ALRITRA.Engine.Player;
using StatIDs = ALRITRA.Engine.Player.Stats.StatIDs;

namespace ALRITRA.Engine.Gfx
{
	public class ApplyButton : Button
	{
		private StatIDs idToUpgrade;

        public TextRenderer text;
        public MovePrice movePrice;
        public RunButton runButton;

		public delegate void ResetApplyPress();
        public static event ResetApplyPress OnResetApplyPress;
		public virtual void ResetApplyWasPressed() 
		{
			if(OnResetApplyPress != null) { OnResetApplyPress(); }
		}

		private void OnEnable()
		{
			DragStatRoll.RollClickEvent += ObtainUpgradeValues;
			ResetButton.OnResetApplyPress += ResetPress;
            text.gameObject.SetActive(false);
            runButton.gameObject.SetActive(true);
		}
		private void OnDisable()
		{
			DragStatRoll.RollClickEvent -= ObtainUpgradeValues;
			ResetButton.OnResetApplyPress -= ResetPress;
			renderer.enabled = collider.enabled = false;
		}

		private void OnMouseDown()
		{
			base.OnMouseDown();
			Texture2D tex = (Texture2D)Resources.Load("Textures/UI/Results/Small_Select_Off");
			renderer.material.SetTexture("_MainTex", tex);
			tex = null;
		}
		private void OnMouseUp()
		{
			Texture2D tex = (Texture2D)Resources.Load("Textures/UI/Results/Small_Select_On");
			renderer.material.SetTexture("_MainTex", tex);
			tex = null;
			
			// BuyStat may return early at the level cap or on a short balance, and the hiding
			// steps below still run afterwards.
			BuyStat();

			ResetApplyWasPressed();
            ResetPress();
		}

		private void ObtainUpgradeValues(DragStatRoll roll, StatIDs id)
		{
			if(TempStatBooster.Instance.IsBoosting) { return; }
			
			renderer.enabled = collider.enabled = true;
			// The shown code switches the button on only here, after storing the id that BuyStat
			// will use.
			idToUpgrade = id;

            text.gameObject.SetActive(true);
		}
		
        private void BuyStat()
		{
            byte firstTime = DragStatRoll.FirstTimePlayer;

            // A FirstTimePlayer of 0 takes the free path instead of charging, and
            // FirstTimeFreeStat sets it to 1 so later presses pay.
            if (firstTime == 0) { FirstTimeFreeStat(idToUpgrade); return; }
			
            byte levelToBuy = PlayerManager.Instance.SelectedCharacterStats.GetStatLevel(idToUpgrade);
			//Here Currencies shows information as to which currency we want: Standard.
            levelToBuy++;
			// Level 3 is the cap: a saved level of 3 becomes 4, and nothing is bought.
			if (levelToBuy > 3) { return; }
			int cost = 0;

			// For a saved level of 1, levelToBuy is 2 and the cost is LEVEL_2_PRICE, the same
			// figure MovePrice shows for level 2.
			if (levelToBuy == 1) { cost = GUIConstants.LEVEL_1_PRICE; }
			else if (levelToBuy == 2) { cost = GUIConstants.LEVEL_2_PRICE; }
			else if (levelToBuy == 3) { cost = GUIConstants.LEVEL_3_PRICE; }
			
			int balance = PlayerManager.Instance.GetInventory().GetBalance(Inventory.Currencies.Standard);
			// With too little Standard currency the player is sent to the BuySoftCoins screen, and
			// stats and balance stay unchanged.
			if (cost > balance) { ScreenManager.Instance.SwitchScreens(ScreenManager.UIScreen.BuySoftCoins); return; }
			
			PlayerManager.Instance.GetInventory().RemoveCurrency( Inventory.Currencies.Standard, cost);
			PlayerManager.Instance.SelectedCharacterStats.SetStatLevel(idToUpgrade, levelToBuy);
            PlayerManager.Instance.Save();
		}

        private void FirstTimeFreeStat(StatIDs idToUpgradeFree)
        {
            byte idValue = (byte)PlayerManager.Instance.SelectedCharacter;
            // Only a selected character whose value casts to 1 gets the free level. For any other
            // character nothing changes and FirstTimePlayer stays 0.
            if (idValue == 1)
            {
                PlayerManager.Instance.SelectedCharacterStats.SetStatLevel(idToUpgradeFree, 1);
                DragStatRoll.FirstTimePlayer = 1;
                PlayerManager.Instance.Save();
                runButton.gameObject.SetActive(true);
                runButton.EnableText();
            }


        }

        private void ResetPress() 
		{
			renderer.enabled = collider.enabled = false;
            text.gameObject.SetActive(false);
            movePrice.ShutoffObject();
		}
	}
}
