using System;

using UnityEngine;
using ALRITRA.Engine.Player;


namespace ALRITRA.Engine.Communications
{
    /// <summary>
    /// Sits on the ORObject's "metaioTracker" child. A recognised physical coin arrives as its
    /// id, a number from 0 to 255: it gives temporary stat boosts by its value, is recorded, and
    /// the scanner returns to LevelUp. Other tracking events are ignored.
    /// </summary>
    public class readORCoins : metaioCallback
    {
        protected override void onTrackingEvent(string trackingEvent)
        {
            byte coin;
            if (GetComponent<metaioTracker>().scanType != metaioTracker.ScanType.Coin || !byte.TryParse(trackingEvent, out coin))
                return;
            // RewardOR reads only the coin; the reward value is used by QR coins.
            new ScanningReward(ScanningReward.RewardType.ORCoin, ScanningReward.RewardValue.Bronze).RewardOR(coin);
            PlayerManager.Instance.UnlockORCoin(coin);
            transform.parent.GetComponent<ORObject>().TurnOffSystem();
        }
    }
}
