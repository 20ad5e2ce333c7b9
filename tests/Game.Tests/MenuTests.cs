// Issue 4: the menus, clicked as the host clicks them: character select, upgrades, buying a
// character, back and shop screens, options, social links and the daily character.
using System;
using System.Collections.Generic;
using System.IO;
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
using UIScreen = ALRITRA.Engine.Gfx.ScreenManager.UIScreen;

namespace Game.Tests
{
	/// <summary>
	/// Each test starts its own session, mostly at character select, and taps through the menus by
	/// object path; several restart from the same data folder to check what was saved.
	/// </summary>
	public class MenuTests
	{
		/// <summary>
		/// Path prefixes; a character number or child name is appended.
		/// </summary>
		const string Play = "MainMenu(Clone)/PlayButton", Chars = "CharMenu(Clone)/Character", LevelUp = "LevelUpMenu(Clone)/";
		const string Options = "OptionsMenu(Clone)/", BuyChar = "BuyCharacterScreen(Clone)/BuyCharacter";

		/// <summary>
		/// Each path is tapped in the order given, one frame per tap.
		/// </summary>
		static void Click(params string[] paths) { foreach (string path in paths) GameSession.Click(path); }
		static UIScreen Screen => ScreenManager.Instance.CurrentScreen;
		static bool Active(string path) => Runtime.Find(path) != null;
		static PlayerManager Player => PlayerManager.Instance;
		static Inventory Wallet => PlayerManager.Instance.GetInventory();
		/// <summary>
		/// The saved level of one stat of one character, as a byte.
		/// </summary>
		static byte Level(CharacterIDs id, StatIDs stat) => Player.GetCharacterStats(id).GetStatLevel(stat);
		/// <summary>
		/// Name of the main texture of the object's renderer material, or null when the material
		/// has none.
		/// </summary>
		static string Texture(string path) => GameSession.Find<Transform>(path).renderer.material.GetTexture("_MainTex")?.name;

		/// <summary>
		/// Passing a data folder restarts from its saves; the folder used is returned so a test can
		/// restart from it later.
		/// </summary>
		static string StartAtCharSelect(string data = null)
		{
			data = GameSession.Start(data, frames: 200);
			Click(Play);
			return data;
		}

		// Starts again from the data folder, its save written on the given day of the year.
		static void StartAtCharSelectSavedOn(string data, int day)
		{
			// FileMode.Open needs the save to exist already, so a session must have written it
			// first; the bytes are overwritten in place and the file keeps its length.
			using (FileStream save = File.Open(Path.Combine(data, "SaveDataV7.dat"), FileMode.Open))
			{
				// The day follows the 17 characters, the wallet, the settings, the selection and the highscore.
				save.Position = 117;
				// The day goes in as a 4-byte int in the machine's byte order.
				save.Write(BitConverter.GetBytes(day));
			}
			// The restart then reads the changed day.
			StartAtCharSelect(data);
		}

		// ---- the jobs ----

		[Fact]
		public void PlayButton_OnTheMainMenu_OpensCharacterSelectWithItsOverlays()
		{
			GameSession.Start(frames: 200);
			Click(Play);

			Assert.Equal(UIScreen.CharSelect, Screen);
			Assert.False(Active("MainMenu(Clone)"));
			Assert.True(Active("CharMenu(Clone)") && Active("OptionsButton(Clone)") && Active("CurrencyUI(Clone)"));
			// Tapping play sounds the back effect.
			Assert.Equal("SFX_MenuBCK", Runtime.LastSound);
			Assert.Contains("Select Character", GameSession.ShownTexts());
		}

		[Fact]
		public void CharacterSelect_UnlockedOpensLevelUpSelected_LockedOffersBuyOrScan_UsedUpUntilGivenBack()
		{
			StartAtCharSelect();
			// Character 2 starts locked, character 1 not.
			Assert.True(Active(Chars + "2/Lock"));
			Assert.False(Active(Chars + "1/Lock"));
			Click(Chars + "2");
			// A locked character still opens level-up and becomes the selected one, with buy and
			// scan offered and its run button's collider disabled.
			Assert.Equal((UIScreen.LevelUp, CharacterIDs.two), (Screen, Player.SelectedCharacter));
			Assert.True(Active(BuyChar) && Active("BuyCharacterScreen(Clone)/ScanCharacterButton"));
			Assert.False(GameSession.Find<Collider>(LevelUp + "TextRendererParent/Run").enabled);

			Click(LevelUp + "BackButton", Chars + "1");
			Assert.Equal((UIScreen.LevelUp, CharacterIDs.one), (Screen, Player.SelectedCharacter));
			Assert.False(Active("BuyCharacterScreen(Clone)"));
			// Character 1's portrait is shown on level-up.
			Assert.Equal("Character_Select_Char_1", Texture(LevelUp + "CharacterPortrait"));

			// After a run with character 1 the game goes on with another: character 1 is used up.
			SpawnManager.Instance.ContinueGameWithNewChar();
			Assert.True(Active(Chars + "1/Trashed"));
			// The tap fails and the screen stays on character select.
			Assert.False(Runtime.Click(Runtime.Find(Chars + "1")));
			Assert.Equal(UIScreen.CharSelect, Screen);
			// A back button (here the options screen's) gives the selected character back.
			Click("OptionsButton(Clone)", Options + "BackButton");
			Assert.False(Active(Chars + "1/Trashed"));
			Click(Chars + "1");
			Assert.Equal(UIScreen.LevelUp, Screen);
		}

		[Fact]
		public void LevelUp_TheFreeFirstStat_ThenAppliedStatsChargeTheirLevelPriceAndSave_OrOpenTheSoftShopWhenShort()
		{
			string data = StartAtCharSelect();
			Click(Chars + "1");
			// The award equals the first two level prices, 350 + 2100 = 2450 by the figures
			// asserted below.
			Wallet.AwardCurrency(Inventory.Currencies.Standard, GUIConstants.LEVEL_1_PRICE + GUIConstants.LEVEL_2_PRICE);

			Click(LevelUp + "JumpRoll");
			Assert.True(Active(LevelUp + "FreeIcon"));
			Assert.False(Active(LevelUp + "Price"));
			Click(LevelUp + "ApplyButton");
			Assert.Equal(1, Level(CharacterIDs.one, StatIDs.JumpHeight));
			// The first stat is free for a first-time player: level 1 with the balance still 2450.
			Assert.Equal(2450, Wallet.GetBalance(Inventory.Currencies.Standard));

			Click(LevelUp + "AttackRoll");
			// The attack roll prices the Dash stat's next level at 350; applying it and rolling
			// again shows 2100 for the level after.
			Assert.Equal("350", GameSession.Find<TextRenderer>(LevelUp + "Price").additionalText);
			Assert.StartsWith("Display_Dash", GameSession.Find<StatImage>(LevelUp + "Portrait").renderer.material.name);
			Click(LevelUp + "ApplyButton", LevelUp + "AttackRoll");
			Assert.Equal("2100", GameSession.Find<TextRenderer>(LevelUp + "Price").additionalText);
			Click(LevelUp + "ApplyButton");
			Assert.Equal(2, Level(CharacterIDs.one, StatIDs.Dash));
			// 2450 - 350 - 2100 = 0, and the apply button's collider ends disabled.
			Assert.Equal(0, Wallet.GetBalance(Inventory.Currencies.Standard));
			Assert.False(GameSession.Find<Collider>(LevelUp + "ApplyButton").enabled);

			// Too few coins: the soft coin shop opens and nothing is bought.
			Click(LevelUp + "PowerRoll", LevelUp + "ApplyButton");
			// With 0 coins the soft coin shop opens and power stays at level 0.
			Assert.Equal(UIScreen.BuySoftCoins, Screen);
			Assert.Equal(0, Level(CharacterIDs.one, StatIDs.Power));

			GameSession.Start(data, frames: 200);
			// A restart from the same folder reads back both levels and the empty balance.
			Assert.Equal((1, 2, 0), (Level(CharacterIDs.one, StatIDs.JumpHeight), Level(CharacterIDs.one, StatIDs.Dash), Wallet.GetBalance(Inventory.Currencies.Standard)));
			// The free first stat is recorded as used.
			Assert.Equal(1, DragStatRoll.FirstTimePlayer);
		}

		[Fact]
		public void BuyStat_OneTapUpgradesAtTheLevelPricesUpToThree_ShowingThePips()
		{
			StartAtCharSelect();
			Click(Chars + "1");
			// Exactly three levels of double jump plus 349 spare; unlike the roll-and-apply path,
			// no level here is free.
			Wallet.AwardCurrency(Inventory.Currencies.Standard, 350 + 2100 + 4200 + 349);
			string pips = "UpgradeOverlay/DoubleJump/";

			Click(LevelUp + "BuyDoubleJump");
			Assert.Equal("SFX_Purchase", Runtime.LastSound);
			// One pip per level: after one buy only the first shows.
			Assert.True(Active(pips + "1"));
			Assert.False(Active(pips + "2"));
			Click(LevelUp + "BuyDoubleJump", LevelUp + "BuyDoubleJump");
			Assert.True(Active(pips + "3"));
			// Three buys cost 350 + 2100 + 4200 = 6650, leaving 349; the double jump button raises
			// the Jump stat.
			Assert.Equal((3, 349), (Level(CharacterIDs.one, StatIDs.Jump), Wallet.GetBalance(Inventory.Currencies.Standard)));
			Click(LevelUp + "BuyDoubleJump");
			// A fourth buy fails at level 3, with the unavailable sound.
			Assert.Equal("SFX_Unavailable", Runtime.LastSound);

			// Too few coins for another stat: nothing is bought and nothing plays.
			Click(LevelUp + "BuyPower");
			// 349 is one short of the 350 first-level price, so power stays at 0 and no coins
			// move.
			Assert.Equal((0, 349), (Level(CharacterIDs.one, StatIDs.Power), Wallet.GetBalance(Inventory.Currencies.Standard)));
			Assert.Equal("SFX_Unavailable", Runtime.LastSound);
			Assert.False(Active("UpgradeOverlay/Power/1"));
		}

		[Fact]
		public void BuyCharacter_UnlocksTheSelectedForAHundredPremiumAndSaves_OrOpensThePremiumShopWhenShort()
		{
			string data = StartAtCharSelect();
			// 299 premium coins cover two characters at 100 each and leave 99, one short of a
			// third.
			Wallet.AwardCurrency(Inventory.Currencies.Premium, 299);
			foreach (int id in new[] { 2, 3 })
			{
				Click(Chars + id, BuyChar);
				// Buying stays on character select and unlocks the character at once.
				Assert.Equal(UIScreen.CharSelect, Screen);
				Assert.Equal("SFX_Purchase", Runtime.LastSound);
				Assert.False(Active(Chars + id + "/Lock"));
			}
			Click(Chars + "4", BuyChar);
			// The third purchase opens the premium shop with the unavailable sound and leaves
			// character 4 locked.
			Assert.Equal((UIScreen.BuyPooeyCoins, "SFX_Unavailable"), (Screen, Runtime.LastSound));
			Assert.False(Player.GetCharacterStats(CharacterIDs.four).IsUnlocked);

			GameSession.Start(data, frames: 200);
			Assert.True(Player.GetCharacterStats(CharacterIDs.two).IsUnlocked && Player.GetCharacterStats(CharacterIDs.three).IsUnlocked);
			// The unlocks and the 99 left were saved.
			Assert.Equal(99, Wallet.GetBalance(Inventory.Currencies.Premium));
		}

		[Fact]
		public void BackButton_FromTheShops_ReturnsWhereSwitchScreensRecorded_ToTheRunForToRunner_ElseCharSelect()
		{
			StartAtCharSelect();
			// The hard shop opened from character select returns there.
			Click("CurrencyUI(Clone)/BuyHardButton");
			Assert.Equal(UIScreen.BuyPooeyCoins, Screen);
			Click("BuyHardMenu(Clone)/BackButton");
			Assert.Equal(UIScreen.CharSelect, Screen);

			// From one shop to the other the return screen stays the level-up screen.
			Click(Chars + "1", "CurrencyUI(Clone)/BuySoftButton", "CurrencyUI(Clone)/BuyHardButton", "BuyHardMenu(Clone)/BackButton");
			// Going from the soft shop to the hard one keeps level-up as the return screen.
			Assert.Equal(UIScreen.LevelUp, Screen);
			Click(LevelUp + "BackButton", "OptionsButton(Clone)", "CurrencyUI(Clone)/BuySoftButton", "BuySoftMenu(Clone)/BackButton");
			Assert.Equal(UIScreen.Options, Screen);

			// A shop opened from the run returns to it.
			Click("OptionsMenu(Clone)/BackButton", Chars + "1", LevelUp + "TextRendererParent/Run");
			// Opens the soft shop and sets the return screen by hand, as a shop opened during a
			// run would have it.
			ScreenManager.Instance.SwitchScreens(UIScreen.BuySoftCoins);
			BackButton.GlobalReturnScreen = BackButton.ReturnScreen.ToRunner;
			Click("BuySoftMenu(Clone)/BackButton");
			Assert.True(GameSession.Find<Countdown>("Countdown").IsShowing());
			// Back to the run: the countdown shows and none of the first ten UIScreen values is
			// active.
			Assert.DoesNotContain(Enumerable.Range(0, 10), i => Runtime.IsActive(ScreenManager.Instance.GetScreen((UIScreen)i)));
		}

		[Fact]
		public void Options_TogglesMusicAndEffects_AndSwitchesEveryShownTextToTheChosenLanguageAndFont()
		{
			StartAtCharSelect();
			Click("OptionsButton(Clone)");
			Assert.Equal(UIScreen.Options, Screen);
			Assert.False(Active("OptionsButton(Clone)"));
			// The music toggle's renderer is off while music is on.
			Assert.False(GameSession.Find<Renderer>(Options + "MusicButton/Toggle").enabled);

			Click(Options + "MusicButton", Options + "SFXButton");
			// With both off no looping clip plays, both toggles show and both settings are off.
			Assert.Empty(Runtime.PlayingLoopClips());
			Assert.True(GameSession.Find<Renderer>(Options + "MusicButton/Toggle").enabled && GameSession.Find<Renderer>(Options + "SFXButton/Toggle").enabled);
			Assert.False(Player.PlayerSettings.SoundSettings || Player.PlayerSettings.SFXSettings);
			Runtime.TakeLog();
			Click(Options + "French");
			Assert.Equal("SFX_MenuFWD", Runtime.LastSound); // effects off: the language button is silent
			// Every shown text is now French, in the order the objects are listed.
			Assert.Equal(new[] { "Options", "Langue", "Musique", "Effets sonores", "Facebook", "Twitter", "Retour" }, GameSession.ShownTexts());
			// French draws with the International font sheet.
			Assert.Equal("International", GameSession.Find<TextRenderer>(Options + "Title").fontSheet.mainTexture.name);

			Click(Options + "MusicButton", Options + "SFXButton", Options + "Japanese");
			// Music back on plays the main menu track; effects back on make the Japanese tap
			// sound.
			Assert.Equal(new[] { "BGM_Main_Menu" }, Runtime.PlayingLoopClips());
			Assert.Equal("SFX_Button", Runtime.LastSound);
			Assert.Contains("オプション", GameSession.ShownTexts());
			// Japanese switches to the Eastern font sheet, and no character drawn was missing from
			// it.
			Assert.Equal("Eastern", GameSession.Find<TextRenderer>(Options + "Title").fontSheet.mainTexture.name);
			Assert.DoesNotContain(Runtime.TakeLog(), line => line.Contains("not in font"));

			Click(Options + "BackButton");
			Assert.Equal(UIScreen.CharSelect, Screen);
			// Character select, reached from options, is drawn in Japanese too.
			Assert.Contains("キャラクター選択", GameSession.ShownTexts());
		}

		[Fact]
		public void SocialButtons_OpenThePopup_YesOpensTheirPage_NoClosesIt()
		{
			StartAtCharSelect();
			Click("OptionsButton(Clone)", Options + "FacebookButton");
			Assert.True(Active("SocialPopup(Clone)"));
			// Clears the log so only the popup's lines are checked.
			Runtime.TakeLog();
			Click("SocialPopup(Clone)/SocialNoButton");
			Assert.False(Active("SocialPopup(Clone)"));
			Assert.True(Active("OptionsMenu(Clone)"));
			// No closes the popup without opening a page.
			Assert.DoesNotContain(Runtime.TakeLog(), line => line.StartsWith("OpenURL"));

			Click(Options + "TwitterButton", "SocialPopup(Clone)/SocialYesButton");
			// Yes logs an OpenURL line for that button's page.
			Assert.Contains("OpenURL: https://twitter.com/ExampleGameAccount", Runtime.TakeLog());
			Click("SocialPopup(Clone)/SocialNoButton", Options + "ObsaLixButton", "SocialPopup(Clone)/SocialYesButton");
			Assert.Contains("OpenURL: http://www.studio.example", Runtime.TakeLog());
		}

		[Fact]
		public void DailyCharacter_TheDayAfterTheLastSave_OffersOneLockedCharacterToPlay_ASavedDayHidesTheButton()
		{
			string data = GameSession.Start(frames: 200);
			int today = DateTime.Now.DayOfYear;
			// Saving yesterday's day makes today a new day; on day 1 of the year yesterday is
			// taken as 366.
			StartAtCharSelectSavedOn(data, today == 1 ? 366 : today - 1);
			// Single fails the test unless exactly one character button is the random choice.
			CharacterButton pick = Runtime.Objects.Select(go => go.GetComponent<CharacterButton>()).Single(b => b != null && b.randomChoice);
			Assert.False(Player.GetCharacterStats(pick.thisCharacterID).IsUnlocked);
			// The random button shows the pick's portrait.
			Assert.Equal("Character_Select_Char_" + (byte)pick.thisCharacterID, Texture("CharMenu(Clone)/RandomCharButton"));

			// Back at character select the day's pick stands: one locked character is free.
			Click("OptionsButton(Clone)", Options + "BackButton");
			// After a trip to options the pick is the only locked character shown without a lock.
			Assert.Equal(new[] { pick.thisCharacterID }, Enum.GetValues<CharacterIDs>()
				.Where(id => !Player.GetCharacterStats(id).IsUnlocked && !Active(Chars + (byte)id + "/Lock")));
			Assert.Equal("Character_Select_Char_" + (byte)pick.thisCharacterID, Texture("CharMenu(Clone)/RandomCharButton"));

			Click(Chars + (byte)pick.thisCharacterID);
			Assert.Equal(pick.thisCharacterID, Player.SelectedCharacter);
			Assert.False(Active("CharMenu(Clone)"));
			// Tapping the pick goes straight into a run: character select closes and the run music
			// plays.
			Assert.Equal(new[] { "BGM_Run" }, Runtime.PlayingLoopClips());

			// The pick was saved today: on the next start the day is used and the button hides.
			StartAtCharSelect(data);
			// The restart reads today's saved day, so no daily pick is offered.
			Assert.False(Active("CharMenu(Clone)/RandomCharButton"));
			Assert.DoesNotContain(Runtime.Objects, go => go.GetComponent<CharacterButton>()?.randomChoice == true);
		}
		// ---- the rules these rest on ----

		[Fact]
		public void StatRolls_PreviewTheNextLevelAtTheirRow_AnotherRollOrResetReturnsThemToTheSavedLevel()
		{
			StartAtCharSelect();
			DragStatRoll.FirstTimePlayer = 1; // a returning player: no free stat
			// Enough for one first level, bought by BuyAttack; the attack roll then previews level
			// 2.
			Wallet.AwardCurrency(Inventory.Currencies.Standard, GUIConstants.LEVEL_1_PRICE);
			Click(Chars + "1", LevelUp + "BuyAttack", LevelUp + "AttackRoll");
			// 40 frames for the roll to animate toward its target.
			Runtime.Frames(40);
			Transform attackRoll = GameSession.Find<Transform>(LevelUp + "AttackRoll/Roll"), jumpRoll = GameSession.Find<Transform>(LevelUp + "DoubleJumpRoll/Roll");
			MovePrice price = GameSession.Find<MovePrice>(LevelUp + "Price");
			// The attack roll sits within 0.02 above the level 2 scale, and the price moves to the
			// attack row showing level 2's 2100.
			Assert.InRange(attackRoll.localScale.y, GUIConstants.X_StatLvl2, GUIConstants.X_StatLvl2 + 0.02f);
			Assert.Equal((GUIConstants.Y_ATTACK_LABEL, "2100"), (price.transform.localPosition.y, price.GetComponent<TextRenderer>().additionalText));

			Click(LevelUp + "DoubleJumpRoll");
			Runtime.Frames(40);
			// Choosing double jump returns attack to its saved level 1 and previews double jump at
			// level 1 for 350.
			Assert.InRange(attackRoll.localScale.y, GUIConstants.X_StatLvl1 - 0.02f, GUIConstants.X_StatLvl1);
			Assert.InRange(jumpRoll.localScale.y, GUIConstants.X_StatLvl1, GUIConstants.X_StatLvl1 + 0.02f);
			Assert.Equal((GUIConstants.Y_DOUBLEJUMP_LABEL, "350"), (price.transform.localPosition.y, price.GetComponent<TextRenderer>().additionalText));
			Assert.StartsWith("Display_Double_Jump", GameSession.Find<StatImage>(LevelUp + "Portrait").renderer.material.name);

			Click(LevelUp + "ResetButton");
			Runtime.Frames(40);
			// Reset returns double jump to level 0, hides the price and disables apply and reset.
			Assert.InRange(jumpRoll.localScale.y, -0.02f, 0f);
			Assert.False(Active(LevelUp + "Price") || GameSession.Find<Collider>(LevelUp + "ApplyButton").enabled || GameSession.Find<Collider>(LevelUp + "ResetButton").enabled);
			Assert.Equal("Character_Select_Char_1", Texture(LevelUp + "Portrait"));
			// Nothing was applied: Dash stays at the bought level 1 and Jump at 0.
			Assert.Equal((1, 0), (Level(CharacterIDs.one, StatIDs.Dash), Level(CharacterIDs.one, StatIDs.Jump)));
		}

		[Fact]
		public void UsedUpCharacters_ABackButtonGivesBackTheSelectedOne_EndingARunGivesBackAll()
		{
			StartAtCharSelect();
			// Both characters must be unlocked to be used up in turn.
			Player.UnlockCharacter(CharacterIDs.two);
			Click(Chars + "1");
			SpawnManager.Instance.ContinueGameWithNewChar();
			Click(Chars + "2");
			SpawnManager.Instance.ContinueGameWithNewChar();
			// Each continue with a new character leaves the selected one used up.
			Assert.True(Active(Chars + "1/Trashed") && Active(Chars + "2/Trashed"));

			Click("OptionsButton(Clone)", Options + "BackButton");
			// The back button gives back only the selected character, 2, while 1 stays used up.
			Assert.Equal((true, false), (Active(Chars + "1/Trashed"), Active(Chars + "2/Trashed")));

			// Ending the run and returning to character select gives back every character.
			SpawnManager.Instance.ResetGame(UIScreen.CharSelect);
			ScreenManager.Instance.SwitchScreens(UIScreen.CharSelect);
			Assert.False(Active(Chars + "1/Trashed") || Active(Chars + "2/Trashed"));
		}

		[Fact]
		public void DailyCharacter_PicksTheOnlyLockedCharacterInItsPool()
		{
			string data = GameSession.Start(frames: 200);
			int today = DateTime.Now.DayOfYear;
			// Every character except nine is unlocked, so nine is the only locked one the pick can
			// take.
			foreach (CharacterIDs id in Enum.GetValues<CharacterIDs>().Where(id => id != CharacterIDs.nine))
				Player.UnlockCharacter(id);
			// Saved so the restart from this folder reads the unlocks.
			Player.Save();
			StartAtCharSelectSavedOn(data, today == 1 ? 366 : today - 1);
			Assert.Equal("Character_Select_Char_9", Texture("CharMenu(Clone)/RandomCharButton"));
			// Character 9's button is the random choice.
			Assert.True(GameSession.Find<CharacterButton>(Chars + "9").randomChoice);
		}

		[Fact]
		public void TextRenderers_ATripAwayAndBackKeepsOnePoolOfQuadsAndOneLanguageHandlerEach()
		{
			StartAtCharSelect();
			Click("OptionsButton(Clone)");
			Transform title = GameSession.Find<Transform>(Options + "Title");
			(int, int) before = (LanguageHandlers(), title.childCount);
			Click(Options + "BackButton", "OptionsButton(Clone)");
			// The title's children are its quads; both they and the handler count must be the same
			// after leaving and coming back.
			Assert.Equal(before, (LanguageHandlers(), title.childCount));
		}

		/// <summary>
		/// Reads the private field behind the language change event and counts the handlers
		/// subscribed to it.
		/// </summary>
		static int LanguageHandlers() => ((Delegate)typeof(LocalizationManager).GetField("ChangedLanguageEvent", BindingFlags.NonPublic | BindingFlags.Instance)
			.GetValue(LocalizationManager.Instance)).GetInvocationList().Length;

		[Fact]
		public void TextRenderer_TextTooLongKeepsItsFittedSizeWhenDrawnAgain_CentredTextIsCentredInTheDoubleSizeFonts()
		{
			StartAtCharSelect();
			Click("OptionsButton(Clone)");
			TextRenderer title = GameSession.Find<TextRenderer>(Options + "Title");
			// Draws the same too-long text twice with a clear in between; the first drawn quad's
			// width must match both times.
			float[] widths = Enumerable.Range(0, 2).Select(_ =>
			{
				title.ClearText();
				title.RenderText(StringNames.END, "0123456789 0123456789 0123456789");
				return DrawnQuads(title.transform)[0].localScale.x;
			}).ToArray();
			Assert.Equal(widths[0], widths[1]);

			// The power-up banner centres its text; French draws the international font at twice the size.
			Click(Options + "French");
			// Shows the power-up banner, whose text is centred, in French.
			SpawnManager.Instance.MainPowerupBanner.Show(PowerupBanner.PowerupIcon.Crash);
			Transform text = GameObject.Find("PowerupBanner/Text").transform;
			float[] xs = DrawnQuads(text).Select(q => q.position.x).ToArray();
			// The banner's text must draw five quads.
			Assert.Equal(5, xs.Length);
			// The expression reduces to (xs[1] + xs[4]) / 2: the text's x must lie midway between
			// the second and fifth quads, to 4 decimal places; quads at 1 and 5 would give 3.
			Assert.Equal(text.position.x, (xs[0] + xs[4] + xs[1] - xs[0]) / 2, 4);
		}

		/// <summary>
		/// Only children whose renderer is enabled count as drawn quads; the rest of the pool is
		/// hidden.
		/// </summary>
		static Transform[] DrawnQuads(Transform text) => Enumerable.Range(0, text.childCount).Select(i => text.GetChild(i)).Where(q => q.renderer.enabled).ToArray();

		[Fact]
		public void Languages_EachHasATranslatedLinePerStringThatItsFontDraws()
		{
			StartAtCharSelect();
			Click("OptionsButton(Clone)");
			TextRenderer title = GameSession.Find<TextRenderer>(Options + "Title");
			// END is left out of the list; below it is used only with text drawn after it.
			StringNames[] names = Enum.GetValues<StringNames>().Where(n => n != StringNames.END).ToArray();
			// English as loaded, before any language button is tapped.
			Dictionary<StringNames, string> english = names.ToDictionary(n => n, n => LocalizationManager.Instance.GetLocalizedString(n));
			Runtime.TakeLog();
			foreach (Languages language in Enum.GetValues<Languages>().Where(l => l != Languages.NotSet))
			{
				// The button under options is named as the language value.
				Click(Options + language);
				Assert.Equal(language, LocalizationManager.Instance.CurrentLanguage);
				Assert.All(names, n => Assert.NotEmpty(LocalizationManager.Instance.GetLocalizedString(n)));
				// Outside English at most 8 strings may equal the English ones.
				if (language != Languages.English)
					Assert.InRange(names.Count(n => LocalizationManager.Instance.GetLocalizedString(n) == english[n]), 0, 8);
				// Every string, and the names, prices and counts drawn after strings.
				foreach ((StringNames name, string after) in names.Select(n => (n, "")).Concat(Enum.GetValues<CharacterIDs>().Select(id => (StringNames.END, GetCharacterName(id) + " 0123456789"))))
				{
					title.ClearText();
					// The END rows draw each character name followed by the digits, as names,
					// prices and counts follow strings.
					title.RenderText(name, after);
				}
				// No drawn text held a character missing from the language's font.
				Assert.DoesNotContain(Runtime.TakeLog(), line => line.Contains("not in font"));
			}
		}
	}
}
