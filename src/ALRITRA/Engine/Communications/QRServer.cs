using System;
using UnityEngine;
using ALRITRA.Engine.Player;

namespace ALRITRA.Engine.Communications
{
	/// <summary>
	/// Checks the payload of a scanned QR code. A coin's name (ScannedCoins.QRCoins: Bronze, Silver
	/// or Gold) rewards that coin the first time it is scanned; the name of the selected character
	/// (CharacterStats.CharacterIDs: one to seventeen) unlocks it. Anything else rewards nothing.
	/// Each scan then turns the scanner off.
	/// </summary>
	public class QRServer : MonoBehaviour
	{
		public void CheckCode(string payload)
		{
			if (Enum.IsDefined(typeof(ScannedCoins.QRCoins), payload))
			{
				ScannedCoins.QRCoins coin = (ScannedCoins.QRCoins)Enum.Parse(typeof(ScannedCoins.QRCoins), payload);
				if (!PlayerManager.Instance.GetScannedCoins().UnlockedQRCoins.ContainsKey(coin))
				{
					// The reward values share the coins' names.
					ScanningReward.RewardValue value = (ScanningReward.RewardValue)Enum.Parse(typeof(ScanningReward.RewardValue), payload);
					new ScanningReward(ScanningReward.RewardType.QRCoin, value).RewardQR();
					PlayerManager.Instance.UnlockQRCoin(coin);
					PlayerManager.Instance.Save();
				}
			}
			else if (Enum.IsDefined(typeof(CharacterStats.CharacterIDs), payload) &&
			         payload == PlayerManager.Instance.SelectedCharacter.ToString())
			{
				PlayerManager.Instance.UnlockCharacter(PlayerManager.Instance.SelectedCharacter);
				PlayerManager.Instance.Save();
			}

			// The scanner copy is the QRObject above this object.
			for (Transform t = transform; t != null; t = t.parent)
			{
				QRObject qrObject = t.GetComponent<QRObject>();
				if (qrObject != null)
				{
					qrObject.TurnOffSystem();
					break;
				}
			}
		}
	}
}
