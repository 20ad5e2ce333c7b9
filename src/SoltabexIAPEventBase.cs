/*
 * Grants currency or an ad-free flag after a successful in-app purchase, matching the product
 * identifier against a fixed list. Failed purchases do nothing here, and both handlers are virtual
 * so that subclasses can replace them.
 */
using UnityEngine;
using ALRITRA.Engine.Player;



public class SoltabexIAPEventBase : MonoBehaviour
{
	private string[] purchaseTypes = new string[] { "tp_small_pc_release", "tp_medium_pc_release", "tp_larger_pc_release" , "tp_xlarge_pc_release", "tp_supreme_pc_release",
	"tp_small_sc_release", "tp_medium_sc_release", "tp_larger_sc_release" , "tp_xlarge_sc_release", "tp_supreme_sc_release"};
	
	/// <summary>
	/// Runs parallel to purchaseTypes: the amount at index i is granted for product i, so index 2
	/// gives 100.
	/// </summary>
	private int[] rewardTypes = new int[] { 5, 45, 100, 600, 1500, 665, 3325, 6650, 33250, 66500 };

	public virtual void OnPurchaseSucceeded(SoltabexIAP.SoltabexTransaction transaction)
	{
		// The loop stops at the first match, and an identifier that is not listed grants nothing.
		for (int i = 0; i < purchaseTypes.Length; i++)
			if (purchaseTypes[i].Equals(transaction.product.productIdentifier))
		{
			Reward(i);
			break;
		}
		if(transaction.product.productIdentifier.Equals("tp_remove_ads_release"))
		{
			//Remove Banners and Disable Interstitials here.
			PlayerPrefs.SetInt("no_ads", 1);
			PlayerPrefs.Save();
		}
	}
	
	public virtual void OnPurchaseFailed(SoltabexIAP.SoltabexTransaction transaction)
	{
		
	}

	private void Reward(int index)
	{
		// The first five products pay Premium currency and the last five pay Standard; the
		// inventory is saved either way.
		if (index < 5)
		{
			PlayerManager.Instance.GetInventory().AwardCurrency(Inventory.Currencies.Premium, rewardTypes[index]);
		} else
		{
			PlayerManager.Instance.GetInventory().AwardCurrency(Inventory.Currencies.Standard, rewardTypes[index]);
		}
		PlayerManager.Instance.Save();
	}
}
