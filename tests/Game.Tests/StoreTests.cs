// Issue 9: the store, the ad rule and achievements through the real components. The billing stand-in
// answers unpaid unless the test pays; the ad stand-ins only record what was asked, and Social keeps
// what was reported in the data folder.
using System.Collections.Generic;
using System.Linq;
using ALRITRA.Engine.Gfx;
using ALRITRA.Engine.Player;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.StandIn;
using Xunit;
using static ALRITRA.Engine.Player.Inventory;

namespace Game.Tests
{
	public class StoreTests
	{
		static int Balance(Currencies currency) => PlayerManager.Instance.GetInventory().GetBalance(currency);

		static List<string> Log(string prefix) => Runtime.TakeLog().Where(line => line.StartsWith(prefix)).ToList();

		static void Buy(string product, bool paid)
		{
			if (paid)
				SoltabexIAP.SucceedNextPurchase();
			SoltabexIAP.PurchaseItem(SoltabexIAP.Products[product], 1);
		}

		// From the main menu to character select, whose currency bar opens the shop.
		static string OpenShop(string buyCoinsButton)
		{
			string data = GameSession.Start(frames: 200);
			GameSession.Click("PlayButton");
			GameSession.Click(buyCoinsButton);
			return data;
		}

		// Store start and buying

		[Fact]
		public void ShopTestButtons_BuyTheirOwnItems_AndUnpaidPurchasesGiveNothing()
		{
			OpenShop("BuySoftButton");
			Assert.Equal(ScreenManager.UIScreen.BuySoftCoins, ScreenManager.Instance.CurrentScreen);
			Runtime.TakeLog();
			GameSession.Click("TestItem1");
			GameSession.Click("TestItem3");
			Buy("tp_supreme_pc_release", false);
			Buy("tp_supreme_sc_release", false);
			Buy("tp_remove_ads_release", false);

			Assert.Equal(new[] { "test_item_1", "test_item_3", "tp_supreme_pc_release", "tp_supreme_sc_release", "tp_remove_ads_release" }
				.Select(id => "store: " + id + " x1 failed (unpaid)"), Log("store:"));
			Assert.Equal(0, Balance(Currencies.Premium));
			Assert.Equal(0, Balance(Currencies.Standard));
			Assert.Equal(0, PlayerPrefs.GetInt("no_ads"));
		}

		[Fact]
		public void PaidCoinPacks_PayPremiumForPcAndStandardForSc_AndAreSaved()
		{
			string data = GameSession.Start();
			foreach (string size in new[] { "small", "medium", "larger", "xlarge", "supreme" })
				foreach (string kind in new[] { "pc", "sc" })
				{
					Currencies paid = kind == "pc" ? Currencies.Premium : Currencies.Standard;
					Currencies other = kind == "pc" ? Currencies.Standard : Currencies.Premium;
					int before = Balance(paid), otherBefore = Balance(other);
					Buy("tp_" + size + "_" + kind + "_release", true);
					Assert.True(Balance(paid) > before, size + " " + kind);
					Assert.Equal(otherBefore, Balance(other));
				}

			GameSession.Start(data);
			Assert.Equal(5 + 45 + 100 + 600 + 1500, Balance(Currencies.Premium));
			Assert.Equal(665 + 3325 + 6650 + 33250 + 66500, Balance(Currencies.Standard));
		}

		[Fact]
		public void PaidRemoveAds_SetsNoAdsForGood_AndPaysNoCoins()
		{
			string data = GameSession.Start();
			Buy("tp_remove_ads_release", true);

			Assert.Equal(1, PlayerPrefs.GetInt("no_ads"));
			Assert.Equal(0, Balance(Currencies.Premium));
			Assert.Equal(0, Balance(Currencies.Standard));
			GameSession.Start(data);
			Assert.Equal(1, PlayerPrefs.GetInt("no_ads"));
		}

		// The ad rule of the Run button

		static void Frames(System.Func<bool> until)
		{
			for (int i = 0; i < 3000 && !until(); i++)
				Runtime.Frame();
			Assert.True(until());
		}

		// From character select into a run through the Run button, then a ground enemy on the player
		// and on to the Results screen.
		static void RunAndDie()
		{
			GameSession.Click("Character1");
			GameSession.Click("Run");
			PlayerActions player = PlayerActions.Instance;
			Frames(() => !SpawnEngine.Instance.TutorialShowing && !player.IsInvincible && player.GetTotalDistance() > 0);
			GroundEnemy enemy = GameSession.Find<ObjectPool>("GroundEnemyParent").Spawn<GroundEnemy>(Vector3.zero);
			enemy.Activate();
			enemy.transform.position += player.collider.bounds.center - enemy.collider.bounds.center;
			Frames(() => ScreenManager.Instance.CurrentScreen == ScreenManager.UIScreen.Results && Runtime.Find("ResultsMenu(Clone)") != null);
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void RunButton_ShowsABannerFromTheSecondRunOn_UnlessRemoveAdsWasBought(bool removeAds)
		{
			GameSession.Start(frames: 200);
			if (removeAds)
				Buy("tp_remove_ads_release", true);
			GameSession.Click("PlayButton");
			RunAndDie();
			Assert.Equal(0, AdBinding.BannersCreated);
			GameSession.Click("ResultsBackButton");
			RunAndDie();
			Assert.Equal(removeAds ? 0 : 1, AdBinding.BannersCreated);
			// The menu's Run button takes a shown banner down again.
			GameSession.Click("ResultsBackButton");
			Log("ad:");
			GameSession.Click("Character1");
			Assert.Equal(new[] { "ad: banner destroyed" }, Log("ad:"));
		}

		// Achievements

		static string[] CompletedOnServer()
		{
			IAchievement[] loaded = null;
			Social.LoadAchievements(achievements => loaded = achievements);
			return loaded.Where(a => a.completed).Select(a => a.id).OrderBy(id => id).ToArray();
		}

		[Fact]
		public void AchievementButtons_ReportThroughSocial_AndTheNextStartSyncsThemSoTheyAreNotReportedAgain()
		{
			string data = OpenShop("BuyHardButton");
			GameSession.Click("TestAchievement2");
			Assert.Equal(new[] { "YOUR_ACHIEVEMENT_PREFIX_Ag" }, CompletedOnServer());

			// The next start of the game loads what the service holds into its Achievements.
			GameSession.Start(data, frames: 200);
			Assert.Equal(new[] { "social: loaded 1 achievements" }, Log("social:"));
			Achievements achievements = PlayerManager.Instance.GetAchievements();
			Assert.False(achievements.Achieve(Achievements.AchievementID.OneThousandCoins));
			Assert.True(achievements.Achieve(Achievements.AchievementID.TenThousandCoins));
			Assert.Equal(new[] { "social: reported YOUR_ACHIEVEMENT_PREFIX_Aw 100%" }, Log("social:"));
			Assert.Equal(new[] { "YOUR_ACHIEVEMENT_PREFIX_Ag", "YOUR_ACHIEVEMENT_PREFIX_Aw" }, CompletedOnServer());
		}
	}
}
