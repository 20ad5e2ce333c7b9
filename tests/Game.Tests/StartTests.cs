// Issue 3: the boot to the main menu, and saving and loading progress through PlayerManager.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ALRITRA.Engine.Audio;
using ALRITRA.Engine.Gfx;
using ALRITRA.Engine.Localization;
using ALRITRA.Engine.Player;
using UnityEngine.StandIn;
using Xunit;
using static ALRITRA.Engine.Player.CharacterStats;

namespace Game.Tests
{
	/// <summary>
	/// Each test boots with GameSession.Start; the save test restarts on the folder returned by the
	/// first boot.
	/// </summary>
	public class StartTests
	{

		[Fact]
		public void Boot_ShowsTheEnglishMainMenuWithMenuMusicAndWritesTheDefaultSave()
		{
			string data = GameSession.Start(frames: 200);

			Assert.Equal(ScreenManager.UIScreen.Main, ScreenManager.Instance.CurrentScreen);
			// The truck's zoom finished and switched screens: the main menu alone is up.
			Assert.NotNull(Runtime.Find("MainMenu(Clone)"));
			Assert.Null(Runtime.Find("CharMenu(Clone)"));
			Assert.NotNull(Runtime.Find("Truck/TruckSplatPlane"));
			Assert.Equal(new[] { "BGM_Main_Menu" }, Runtime.PlayingLoopClips());
			Inventory inventory = PlayerManager.Instance.GetInventory();
			Assert.Equal(0, inventory.GetBalance(Inventory.Currencies.Premium));
			Assert.Equal(0, inventory.GetBalance(Inventory.Currencies.Standard));
			Assert.Equal(Languages.English, LocalizationManager.Instance.CurrentLanguage);
			Assert.Contains("Play", GameSession.ShownTexts());
			// The first boot on an empty data folder already writes the save file.
			Assert.True(File.Exists(Path.Combine(data, "SaveDataV7.dat")));
			// A new player has the first character to play, and only that one.
			Assert.True(PlayerManager.Instance.GetCharacterStats(CharacterIDs.one).IsUnlocked);
			Assert.False(PlayerManager.Instance.GetCharacterStats(CharacterIDs.two).IsUnlocked);
		}

		[Fact]
		public void SaveAndLoad_ProgressFromAMissingSaveFileComesBackOnTheNextStart()
		{
			// Every kind of saved value is moved away from its default, so the reload can tell a
			// restored value from a fresh one; Save is called explicitly before the restart.
			string data = GameSession.Start(frames: 200);
			PlayerManager player = PlayerManager.Instance;
			player.GetInventory().AwardCurrency(Inventory.Currencies.Premium, 7);
			player.GetInventory().AwardCurrency(Inventory.Currencies.Standard, 350);
			// UnlockCharacter is expected to return true for a character that was still locked.
			Assert.True(player.UnlockCharacter(CharacterIDs.two));
			player.GetCharacterStats(CharacterIDs.two).SetStatLevel(Stats.StatIDs.Jump, 2);
			player.SelectedCharacter = CharacterIDs.two;
			player.HighScore = 1234;
			player.UnlockQRCoin(ScannedCoins.QRCoins.Silver);
			player.UnlockORCoin(5);
			// Each toggle turns its default-on setting off, which is why both settings read false
			// after the reload.
			AudioManager.Instance.ToggleBG();
			AudioManager.Instance.ToggleSFX();
			LocalizationManager.Instance.ChangeLanguage(Languages.French);
			player.Save();

			GameSession.Start(data, frames: 200);
			// The instance is fetched again after the restart, so the checks read the reloaded
			// state.
			player = PlayerManager.Instance;
			Assert.Equal(7, player.GetInventory().GetBalance(Inventory.Currencies.Premium));
			Assert.Equal(350, player.GetInventory().GetBalance(Inventory.Currencies.Standard));
			Assert.True(player.GetCharacterStats(CharacterIDs.two).IsUnlocked);
			// Checking the third character shows that only the character unlocked here was
			// restored.
			Assert.False(player.GetCharacterStats(CharacterIDs.three).IsUnlocked);
			Assert.Equal(CharacterIDs.two, player.SelectedCharacter);
			Assert.Equal(2, player.SelectedCharacterStats.GetStatLevel(Stats.StatIDs.Jump));
			Assert.Equal(1234, player.HighScore);
			Assert.Equal(new[] { ScannedCoins.QRCoins.Silver }, player.GetScannedCoins().UnlockedQRCoins.Keys);
			Assert.Equal(new byte[] { 5 }, player.GetScannedCoins().UnlockedORCoins.Keys);
			Assert.False(player.PlayerSettings.SoundSettings);
			Assert.False(player.PlayerSettings.SFXSettings);
			// Music saved off stays off, and the menu comes up in the saved language.
			Assert.Empty(Runtime.PlayingLoopClips());
			Assert.Equal(Languages.French, LocalizationManager.Instance.CurrentLanguage);
			// The menu text must appear in French, with the English label absent.
			Assert.Contains("Jouer", GameSession.ShownTexts());
			Assert.DoesNotContain("Play", GameSession.ShownTexts());
			// Music switched back on from the options plays the menu music.
			GameSession.Click("PlayButton");
			GameSession.Click("OptionsButton(Clone)");
			GameSession.Click("OptionsMenu(Clone)/MusicButton");
			Assert.Equal(new[] { "BGM_Main_Menu" }, Runtime.PlayingLoopClips());
		}
	}
}
