// Issue 8: scanning, through the real components. The AR tracker stand-in hands the text of a scan
// to the active scanner copy as a tracking event; readQRCodes/QRServer and readORCoins take it on.
using System.Linq;
using System.Reflection;
using ALRITRA.Engine.Gfx;
using ALRITRA.Engine.Localization;
using ALRITRA.Engine.Player;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static ALRITRA.Engine.Player.CharacterStats;
using StatIDs = ALRITRA.Engine.Player.Stats.StatIDs;

namespace Game.Tests
{
	/// <summary>
	/// Every test begins with Pick on a fresh session and then drives scanning with menu clicks and
	/// simulated tracking events, checking balances, saved coins, unlocks and screens afterward.
	/// </summary>
	public class ScanTests
	{
		/// <summary>
		/// SpendBoosts taps these LevelUp booster buttons in this order, so a test that expects a
		/// count is counting taps taken across all four.
		/// </summary>
		static readonly string[] Boosters = { "StatBoosterDash", "StatBoosterJump", "StatBoosterJumpHeight", "StatBoosterPower" };
		/// <summary>
		/// Balances, coins and unlock state are looked up through PlayerManager.Instance on every
		/// read, so after a restart they reflect the reloaded save rather than an earlier object.
		/// </summary>
		static int Premium => PlayerManager.Instance.GetInventory().GetBalance(Inventory.Currencies.Premium);
		static int Standard => PlayerManager.Instance.GetInventory().GetBalance(Inventory.Currencies.Standard);
		static ScannedCoins Coins => PlayerManager.Instance.GetScannedCoins();
		static bool Unlocked(CharacterIDs id) => PlayerManager.Instance.GetCharacterStats(id).IsUnlocked;
		/// <summary>
		/// True only when both named cameras are among Camera.allCameras; the tests expect false
		/// while a scan is awaited and true once the scanner has finished.
		/// </summary>
		static bool CamerasOn => new[] { "Main Camera", "UI Camera" }.All(n => Camera.allCameras.Any(c => c.name == n));
		static ScreenManager.UIScreen Screen => ScreenManager.Instance.CurrentScreen;
		// The stat levels the run reads, as PlayerActions.InitCharacter took them.
		static byte RunStat(string field) => (byte)typeof(PlayerActions).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(PlayerActions.Instance);

		// Boots (or restarts with the data folder), presses Play and picks the character.
		static string Pick(string characterButton, string data = null)
		{
			// With null data a fresh session starts; passing back the returned folder restarts on
			// the same save, which is how the tests check that progress was written.
			data = GameSession.Start(data, frames: 200);
			GameSession.Click("PlayButton");
			GameSession.Click(characterButton);
			return data;
		}

		static void Scan(string text)
		{
			// The extra frame lets the scanner handle the event before the caller asserts, so
			// checks see the state after the scan rather than before it.
			metaioCallback.DeliverTrackingEvent(text);
			Runtime.Frame();
		}

		static void ScanQR(string payload)
		{
			// ScanCoinButton followed by ScanYes takes the QR path; the camera check confirms the
			// scanner is open before the prefixed payload is delivered.
			GameSession.Click("ScanCoinButton");
			GameSession.Click("ScanYes");
			Assert.False(CamerasOn);
			Scan("QR_CODE::" + payload);
		}

		// Taps the boosters in order while they take taps; returns how many did.
		static int SpendBoosts() => Boosters.Count(name => Runtime.Click(Runtime.Find(name)));

		/// <summary>
		/// From LevelUp of the starting character, the coin button switches to the Scan screen with
		/// the QR question, offers Yes and No, and is no longer present itself.
		/// </summary>
		[Fact]
		public void ScanCoinButton_OnLevelUp_OpensTheScanScreenAskingForAQRCode()
		{
			Pick("Character1");
			GameSession.Click("ScanCoinButton");

			Assert.Equal(ScreenManager.UIScreen.Scan, Screen);
			Assert.Equal(StringNames.DoesYouHasQr, GameSession.Find<TextRenderer>("ScanMenu(Clone)/Text").ThisRenderersText);
			Assert.NotNull(Runtime.Find("ScanYes"));
			Assert.NotNull(Runtime.Find("ScanNo"));
			Assert.Null(Runtime.Find("ScanCoinButton"));
		}

		[Fact]
		public void QRCoin_FirstScanPaysItsRangeAndSaves_ThenTheSameCoinOrAnUnknownPayloadPaysNothing()
		{
			string data = Pick("Character1");
			ScanQR("Gold");
			int premium = Premium, standard = Standard;
			// Gold is expected to pay 50 to 74 premium and 3325 to 4499 standard on a first scan,
			// and to leave only Gold in the unlocked QR coins.
			Assert.InRange(premium, 50, 74);
			Assert.InRange(standard, 3325, 4499);
			Assert.Equal(new[] { ScannedCoins.QRCoins.Gold }, Coins.UnlockedQRCoins.Keys);
			Assert.True(CamerasOn);
			Assert.Equal(ScreenManager.UIScreen.CharSelect, Screen);
			Assert.Null(Runtime.Find("QRObject(Clone)", false));
			// The scanner's return gives the character back, as Back does.
			GameSession.Click("Character1");
			Assert.Equal(ScreenManager.UIScreen.LevelUp, Screen);

			// Saved: it comes back on the next start, and the same coin pays nothing more.
			Pick("Character1", data);
			Assert.Equal(premium, Premium);
			ScanQR("Gold");
			Assert.Equal(ScreenManager.UIScreen.CharSelect, Screen);
			// An unknown name, a lowercase spelling of a known coin, and an empty payload, each
			// sent through the locked second character's scan button, must neither pay, add a
			// coin, nor unlock it.
			foreach (string payload in new[] { "Platinum", "gold", "" })
			{
				GameSession.Click("Character2");
				GameSession.Click("ScanCharacterButton");
				Scan("QR_CODE::" + payload);
				Assert.True(CamerasOn);
				Assert.Equal(ScreenManager.UIScreen.CharSelect, Screen);
			}
			Assert.Equal((premium, standard), (Premium, Standard));
			Assert.Single(Coins.UnlockedQRCoins);
			Assert.False(Unlocked(CharacterIDs.two));
		}

		[Fact]
		public void QRCoins_BronzeAndSilver_PayTheirOwnRanges()
		{
			Pick("Character1");
			ScanQR("Bronze");
			Assert.InRange(Premium, 5, 9);
			Assert.InRange(Standard, 665, 999);
			int premium = Premium, standard = Standard;

			GameSession.Click("Character3");
			GameSession.Click("ScanCharacterButton");
			Scan("QR_CODE::Silver");
			// Silver is measured as a difference because Bronze has already paid: 11 to 24 premium
			// and 1400 to 1999 standard on top.
			Assert.InRange(Premium - premium, 11, 24);
			Assert.InRange(Standard - standard, 1400, 1999);
			Assert.Equal(2, Coins.UnlockedQRCoins.Count);
		}

		[Fact]
		public void ScanCharacterButton_ThePayloadOfTheSelectedCharacterUnlocksAndSavesIt_AnotherDoesNot()
		{
			// The second character starts locked, so its LevelUp shows the buy choice rather than
			// Run.
			string data = Pick("Character2");
			Assert.NotNull(Runtime.Find("BuyCharacter"));
			GameSession.Click("ScanCharacterButton");
			Assert.False(CamerasOn);
			// A payload naming a different character unlocks neither that character nor the
			// selected one.
			Scan("QR_CODE::three");
			Assert.False(Unlocked(CharacterIDs.three));
			Assert.False(Unlocked(CharacterIDs.two));

			GameSession.Click("Character2");
			GameSession.Click("ScanCharacterButton");
			Scan("QR_CODE::two");
			Assert.True(Unlocked(CharacterIDs.two));
			Assert.True(CamerasOn);
			Assert.Equal(ScreenManager.UIScreen.CharSelect, Screen);
			Assert.Null(Runtime.Find("BuyCharacterScreen(Clone)"));

			// Saved: on the next start it opens LevelUp with Run, not the buy/scan choice.
			Pick("Character2", data);
			Assert.Null(Runtime.Find("ScanCharacterButton"));
			Assert.NotNull(Runtime.Find("Run"));
		}

		/// <summary>
		/// From the rows: coin values 1 and 2 give three boosts, 3 to 6 give two, and 7 up to 255
		/// give one.
		/// </summary>
		[Theory]
		[InlineData(1, 3)]
		[InlineData(2, 3)]
		[InlineData(3, 2)]
		[InlineData(6, 2)]
		[InlineData(7, 1)]
		[InlineData(255, 1)]
		public void PhysicalCoin_GivesBoostsByItsValue_IsRecorded_AndReturnsToLevelUp(int coin, int boosts)
		{
			Pick("Character1");
			GameSession.Click("ScanCoinButton");
			GameSession.Click("ScanNo");
			Assert.False(CamerasOn);
			// Text that is not a number, and 256, which lies beyond the byte range of coin keys,
			// leave the scanner object up and start no boost.
			Scan("not a coin");
			Scan("256");
			Assert.NotNull(Runtime.Find("ORObject(Clone)"));
			Assert.False(TempStatBooster.Instance.IsBoosting);

			Scan(coin.ToString());
			Runtime.Frame();
			Assert.Null(Runtime.Find("ORObject(Clone)", false));
			Assert.True(CamerasOn);
			Assert.Equal(ScreenManager.UIScreen.LevelUp, Screen);
			// The scanned coin is recorded under its value as a byte key.
			Assert.Equal(new[] { (byte)coin }, Coins.UnlockedORCoins.Keys);
			Assert.Equal(boosts, SpendBoosts());
		}

		[Fact]
		public void Boosts_RaiseTheChosenStatsTo3ForTheNextRunOnly_WhileBackIsHidden()
		{
			Pick("Character1");
			GameSession.Click("ScanCoinButton");
			GameSession.Click("ScanNo");
			// A coin of 3 gives two boosts, and while they are unspent the Back button's collider
			// is disabled.
			Scan("3");
			Runtime.Frame();
			Assert.False(GameSession.Find<BoxCollider>("LevelUpMenu(Clone)/BackButton").enabled);

			// One boost on a StatBooster, the other on a stat roll applied with TempBoostButton.
			GameSession.Click("StatBoosterJump");
			// A booster that has already taken a boost refuses a second tap, and its three pips
			// all show the Temp_Stat texture.
			Assert.False(Runtime.Click(Runtime.Find("StatBoosterJump")));
			Assert.All(new[] { "1", "2", "3" }, pip => Assert.Equal("Temp_Stat",
				GameSession.Find<MeshRenderer>("UpgradeOverlay/DoubleJump/" + pip).material.GetTexture("_MainTex").name));
			Assert.True(Runtime.IsActive(Runtime.Find("UpgradeOverlay/DoubleJump/3")));
			GameSession.Click("AttackRoll");
			GameSession.Click("TempBoostButton");
			// The temporary boost leaves the character's saved Jump level at 0.
			Assert.Equal(0, PlayerManager.Instance.SelectedCharacterStats.GetStatLevel(StatIDs.Jump));

			GameSession.Click("Run");
			// The run starts with the double jump and dash stats at 3 and the jump stat at 0, and
			// the booster is no longer active.
			Assert.Equal((3, 3, 0), (RunStat("_doubleJumpStat"), RunStat("_dashStat"), RunStat("_jumpStat")));
			Assert.False(TempStatBooster.Instance.IsBoosting);

			// The boost is spent: LevelUp offers none, Back is back, and the next run's start has
			// the character's own levels.
			ScreenManager.Instance.SwitchScreens(ScreenManager.UIScreen.LevelUp);
			// Back on LevelUp no booster takes a tap, Back is enabled again, and a fresh
			// InitCharacter reads 0 for both boosted stats.
			Assert.Equal(0, SpendBoosts());
			Assert.True(GameSession.Find<BoxCollider>("LevelUpMenu(Clone)/BackButton").enabled);
			PlayerActions.Instance.InitCharacter();
			Assert.Equal((0, 0), (RunStat("_doubleJumpStat"), RunStat("_dashStat")));
		}
	}
}
