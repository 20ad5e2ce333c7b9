/*
 * Records which coins have been unlocked, using two dictionaries as sets whose keys are the coins
 * and whose values this class only ever sets to true. MemoryCard reads the exposed dictionaries to
 * save them and calls the unlock methods when loading.
 */
using System.Collections.Generic;

namespace ALRITRA.Engine.Player
{
    public class ScannedCoins
    {
        public enum QRCoins : byte { Bronze, Silver, Gold };
        Dictionary<byte, bool> unlockedORCoins;
        Dictionary<QRCoins, bool> unlockedQRCoins;

        public ScannedCoins()
        {
            unlockedORCoins = new Dictionary<byte, bool>();
            unlockedQRCoins = new Dictionary<QRCoins, bool>();
        }

        /// <summary>
        /// Unlocking a coin twice is ignored, where Dictionary.Add alone would throw on the
        /// duplicate key.
        /// </summary>
        public void UnlockORCoin(byte coin)
        {
            if (!unlockedORCoins.ContainsKey(coin))
                unlockedORCoins.Add(coin, true);
        }


        public void UnlockQRCoin(QRCoins coin)
        {
            if (!unlockedQRCoins.ContainsKey(coin))
                unlockedQRCoins.Add(coin, true);
        }

        public Dictionary<byte, bool> UnlockedORCoins
        {
            get
            {
                return unlockedORCoins;
            }
        }

        public Dictionary<QRCoins, bool> UnlockedQRCoins
        {
            get
            {
                return unlockedQRCoins;
            }
        }
    }
}
