/*
 * Grants rewards after a scan. RewardQR draws random premium and soft currency amounts from bands
 * chosen by the reward tier and adds them to the player's inventory. RewardOR maps a coin number
 * to how many temporary stat boosts TempStatBooster hands out.
 */
using UnityEngine;
using System;

using ALRITRA;
using ALRITRA.Engine;
using ALRITRA.Engine.Communications;
using ALRITRA.Engine.Gfx;
using ALRITRA.Engine.Player;

namespace ALRITRA.Engine.Communications
{
	/// <summary>
	/// Represents a scanning reward
	/// </summary>
	public class ScanningReward 
	{
		public enum RewardType : byte
		{
			QRCoin = 0,
			ORCoin = 1
		}
		
		/// <summary>
		/// Each value is also a start index into the reward arrays, and a tier reads the slot at
		/// its value and the next slot.
		/// </summary>
		public enum RewardValue
		{
			Bronze = 0,
			Silver = 2,
			Gold = 4
		}
		
		private RewardType rewardType;
		private RewardValue rewardValue;
		
		private readonly int[] premiumReward = new int[] { 5, 10, 11, 25, 50, 75 };
		private readonly int[] softReward = new int[] { 665, 1000, 1400, 2000, 3325, 4500 };

        private int randomPremium;
        private int randomSoft;

		public ScanningReward(RewardType rewardType, RewardValue rewardValue)
		{
			this.rewardType = rewardType;
			this.rewardValue = rewardValue;
		}
				
		public void RewardQR()
		{
            // Unity's integer Range excludes its maximum, so Silver (index 2) yields 11 to 24
            // premium and 1400 to 1999 soft.
            randomPremium = UnityEngine.Random.Range(premiumReward[(int)rewardValue], premiumReward[(int)rewardValue + 1]);
            randomSoft = UnityEngine.Random.Range(softReward[(int)rewardValue], softReward[(int)rewardValue + 1]);

            Debug.Log("Rewarding player with " + randomPremium + " premium currency!");

			PlayerManager.Instance.GetInventory().AwardCurrency(Inventory.Currencies.Premium, randomPremium);

            Debug.Log("Rewarding player with " + randomSoft + " soft currency!");

            PlayerManager.Instance.GetInventory().AwardCurrency(Inventory.Currencies.Standard, randomSoft);
		}

		public void RewardOR(int coin)
		{
            TempStatBooster.Instance.PrepForStatBoost();

			// For example, coin 5 fails the first test and passes the second, giving 2 boosts.
			if(coin < 3)//if it is a 1, give 3 boosts
				TempStatBooster.Instance.SetNumberOfBoosts(3);
			else if(coin < 7)//if it is a 2, give 2 boosts
				TempStatBooster.Instance.SetNumberOfBoosts(2);
			else	//if it is a 3, give 1 boost
				TempStatBooster.Instance.SetNumberOfBoosts(1);
		}
	}
}
