using UnityEngine;

namespace ALRITRA.Engine.Communications
{
	/// <summary>
	/// Lazily created singleton. InitStoreManager registers the game's products with the store and
	/// hands the store's purchase results to the scene's SoltabexIAPEventBase.
	/// </summary>
	public class StoreManager
	{
		private static StoreManager instance = null;

		// The coin packs and no-ads that SoltabexIAPEventBase pays out, and IAPTestBUtton's items.
		private readonly string[] products = new string[] {
			"tp_small_pc_release", "tp_medium_pc_release", "tp_larger_pc_release", "tp_xlarge_pc_release", "tp_supreme_pc_release",
			"tp_small_sc_release", "tp_medium_sc_release", "tp_larger_sc_release", "tp_xlarge_sc_release", "tp_supreme_sc_release",
			"tp_remove_ads_release", "test_item_1", "test_item_2", "test_item_3" };

		private StoreManager()
		{
		}

		public static StoreManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new StoreManager();
				}
				return instance;
			}
		}

		public void InitStoreManager()
		{
			SoltabexIAP.AddProducts(products);

			// The scene holds the store's event object under this name.
			GameObject eventObject = GameObject.Find("SoltabexIAPEventBase");
			SoltabexIAPEventBase eventBase = eventObject == null ? null : eventObject.GetComponent<SoltabexIAPEventBase>();
			if (eventBase == null)
			{
				Debug.LogError("Could not find a SoltabexIAPEventBase; purchases go unanswered.");
				return;
			}

			// Removed first, so a second call does not hand each result over twice.
			SoltabexIAP.PurchaseSucceeded -= eventBase.OnPurchaseSucceeded;
			SoltabexIAP.PurchaseFailed -= eventBase.OnPurchaseFailed;
			SoltabexIAP.PurchaseSucceeded += eventBase.OnPurchaseSucceeded;
			SoltabexIAP.PurchaseFailed += eventBase.OnPurchaseFailed;
		}
	}
}
