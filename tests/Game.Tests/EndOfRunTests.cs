// Issue 6: the end of a run, tapped as the host taps it: death and the Results screen, play again,
// continue with another character, leaving to the menus, pause and resume.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ALRITRA.Engine.Gfx;
using ALRITRA.Engine.Localization;
using ALRITRA.Engine.Player;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static ALRITRA.Engine.Player.CharacterStats;
using UIScreen = ALRITRA.Engine.Gfx.ScreenManager.UIScreen;

namespace Game.Tests
{
	/// <summary>
	/// Each test boots its own session with Boot and drives it through taps and frames, mostly
	/// waiting on conditions rather than fixed frame counts.
	/// </summary>
	public class EndOfRunTests
	{
		/// <summary>
		/// Prefixes: a character number or a child name is appended to form the full path.
		/// </summary>
		const string Chars = "CharMenu(Clone)/Character", Run = "LevelUpMenu(Clone)/TextRendererParent/Run";
		const string Results = "ResultsMenu(Clone)/", Pause = "PauseMenu(Clone)/", PauseButton = "RunnerUI(Clone)/PauseButton";

		/// <summary>
		/// Each tap runs one frame, so several paths advance that many frames, tapped in the order
		/// given.
		/// </summary>
		static void Click(params string[] paths) { foreach (string path in paths) GameSession.Click(path); }
		static UIScreen Screen => ScreenManager.Instance.CurrentScreen;
		static bool Active(string path) => Runtime.Find(path) != null;
		static PlayerActions Player => PlayerActions.Instance;
		static int Standard => PlayerManager.Instance.GetInventory().GetBalance(Inventory.Currencies.Standard);
		/// <summary>
		/// 200 frames let the boot finish before the main menu's play button is tapped, which
		/// leaves the game on character select.
		/// </summary>
		static void Boot()
		{
			GameSession.Start(frames: 200);
			Click("MainMenu(Clone)/PlayButton");
		}

		// From character select into a run with that character, played past its tutorial and the
		// respawn invincibility.
		static void StartRun(int character = 1)
		{
			Click(Chars + character, Run);
			// Waits until the tutorial is gone, the respawn invincibility has ended and the player
			// has covered some distance; fails the test after 2000 frames otherwise.
			Frames(() => !SpawnEngine.Instance.TutorialShowing && !Player.IsInvincible && Player.GetTotalDistance() > 0);
		}

		/// <summary>
		/// The condition is checked before each frame, so nothing runs if it already holds; the
		/// final assert fails the test when max frames pass without it.
		/// </summary>
		static void Frames(System.Func<bool> until, int max = 2000)
		{
			for (int i = 0; i < max && !until(); i++)
				Runtime.Frame();
			Assert.True(until());
		}

		// A ground enemy from its pool (or the run's own) on the player: the physics step reports the touch.
		static void Die()
		{
			ObjectPool pool = GameSession.Find<ObjectPool>("GroundEnemyParent");
			// Spawn may give null when the pool has no object free; the pool's first child is then
			// used and activated by hand.
			GroundEnemy enemy = pool.Spawn<GroundEnemy>() ?? pool.transform.GetChild(0).GetComponent<GroundEnemy>();
			if (!enemy.IsActive)
				enemy.Activate();
			// Moves the enemy so its collider centre lands on the player's, then one frame for the
			// physics step to report the overlap.
			enemy.transform.position += Player.collider.bounds.center - enemy.collider.bounds.center;
			Runtime.Frame();
			Assert.True(Player.IsDead);
		}

		static void DieToResults()
		{
			Die();
			// As a player would, after the trashed logo has gone.
			Frames(() => Screen == UIScreen.Results && Active("ResultsMenu(Clone)") && !Active("Player/Trashed"));
		}

		[Fact]
		public void Death_BanksTheCoinsShowsTrashedAndStops_ThenResultsShowTheCoinsAndTheDistance()
		{
			Boot();
			StartRun();
			// The 12 coins counted during the run must all be banked at death: in the balance,
			// kept in tempCollAmt for Results, and cleared from the run's count.
			Coin.IncrementSoftValue(12);
			Runtime.Frames(30);
			Die();
			int distance = Player.GetTotalDistance();
			Assert.Equal(12, Standard);
			Assert.Equal(12, SpawnManager.tempCollAmt);
			Assert.Equal(0, Coin.getTempCollectAmount());
			Assert.Contains("Trashed!", GameSession.ShownTexts());
			Assert.True(SpawnManager.Instance.GameStopped);
			Assert.False(Active(PauseButton));
			// No interstitial is shown on the first death.
			Assert.Equal(0, Chartboost.CBBinding.InterstitialsShown);
			// With one character run, the individual and total distances must match.
			Assert.Equal(distance, Player.GetIndividualDistance());

			// Results must then appear, with the player's death animation finished by that time.
			Frames(() => Screen == UIScreen.Results && Active("ResultsMenu(Clone)"));
			Assert.True(Player.IsDeadAndFinishedAnimation);
			Runtime.Frames(60);
			Assert.False(Active("Player/Trashed"));
			Assert.Equal(distance, Player.GetTotalDistance());
			// Three spaces separate the label from the count in the shown text.
			Assert.Contains("Collected   12", GameSession.ShownTexts());
			Assert.Contains("Results", GameSession.ShownTexts());
		}

		// Play again rebuilds the session and runs at once; the banner comes from the second play
		// again on and the interstitial from the second death on, neither with no_ads.
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void PlayAgain_StartsANewRunAtOnce_AdsFromTheSecondTimeUnlessNoAds(bool noAds)
		{
			Boot();
			// no_ads is set after boot and before the run, so the first run already sees it.
			PlayerPrefs.SetInt("no_ads", noAds ? 1 : 0);
			StartRun();
			Coin.IncrementSoftValue(4);
			DieToResults();
			int firstDistance = Player.GetTotalDistance();
			// Empties the log so the check below sees only lines written by the play-again tap.
			Runtime.TakeLog();
			Click(Results + "PlayAgainButton");
			Assert.DoesNotContain(Runtime.TakeLog(), line => line.Contains("CANT FIND CHARSCREEN"));
			Assert.Equal(PlayerActions.PlayerState.Alive, Player._currentPlayerState);
			Assert.False(SpawnManager.Instance.GameStopped);
			Assert.False(Active("ResultsMenu(Clone)"));
			Assert.Equal(0, AdBinding.BannersCreated);
			// The 4 coins are banked once: play again must not bank them a second time.
			Assert.Equal(4, Standard);
			Assert.Equal(new[] { "BGM_Run" }, Runtime.PlayingLoopClips().Where(c => c.StartsWith("BGM")));
			// The new run's distance starts over, so one frame in it is below the first run's.
			Assert.True(Player.GetTotalDistance() < firstDistance);

			Frames(() => !SpawnEngine.Instance.TutorialShowing && !Player.IsInvincible);
			Runtime.Frames(20);
			DieToResults();
			// The second death shows one interstitial, none with no_ads.
			Assert.Equal(noAds ? 0 : 1, Chartboost.CBBinding.InterstitialsShown);
			// The Results' distances are this run's alone.
			Assert.False(Player.MoreThanOneCharacterRan());
			Assert.Equal(Player.GetTotalDistance(), Player.GetIndividualDistance());
			Click(Results + "PlayAgainButton");
			// The second play again creates the first banner, none with no_ads.
			Assert.Equal(noAds ? 0 : 1, AdBinding.BannersCreated);
		}

		[Fact]
		public void Continue_SlowsTheSpeedAndOpensCharSelectWithTheUsedUpCharacter_ThenAnotherRunsOn()
		{
			Boot();
			// A second unlocked character is needed so Continue has one to go on with.
			PlayerManager.Instance.UnlockCharacter(CharacterIDs.two);
			StartRun();
			// Two speed raises make the drop after Continue measurable.
			SpawnEngine.Instance.ChangeSpeed();
			SpawnEngine.Instance.ChangeSpeed();
			float speed = SpawnEngine.Instance.GlobalScrollSpeed;
			DieToResults();
			Click(Results + "ContinueButton");
			Assert.Equal(UIScreen.CharSelect, Screen);
			// Continue lowers the speed by the increase amount times the lower scale: from 12 with
			// an increase of 2 and a scale of 0.5, the speed becomes 11.
			Assert.Equal(speed - SpawnEngine.Instance._increaseSpeedAmount * SpawnEngine.Instance._lowerSpeedScaleOnNewChar, SpawnEngine.Instance.GlobalScrollSpeed, 4);
			Assert.True(Active(Chars + "1/Trashed"));
			// Runtime.Click returns false when the collider is disabled or the object inactive, so
			// the used-up character cannot be tapped.
			Assert.False(Runtime.Click(Runtime.Find(Chars + "1")));
			Assert.False(Active(Chars + "2/Trashed"));

			StartRun(2);
			Assert.Equal(CharacterIDs.two, PlayerManager.Instance.SelectedCharacter);
			DieToResults();
			// After running with a second character, the run counts more than one character.
			Assert.True(Player.MoreThanOneCharacterRan());
		}

		[Fact]
		public void BackFromResults_LeavesToCharSelectWithEveryCharacterGivenBack_CoinsBankedOnce()
		{
			Boot();
			StartRun();
			Coin.IncrementSoftValue(9);
			DieToResults();
			Click(Results + "ResultsBackButton");
			Assert.Equal(UIScreen.CharSelect, Screen);
			// 9, not 18: the coins banked at death are not banked again by the back button.
			Assert.Equal(9, Standard);
			Assert.False(Active("Player"));
			Assert.False(Active(Chars + "1/Trashed"));
			Assert.True(Active("CurrencyUI(Clone)"));
			// Only the main menu track is left among the looping background tracks.
			Assert.Equal(new[] { "BGM_Main_Menu" }, Runtime.PlayingLoopClips().Where(c => c.StartsWith("BGM")));
			StartRun();
			// A run started after leaving starts with a live player.
			Assert.False(Player.IsDead);
		}

		[Fact]
		public void Pause_StopsAndFreezesTheRunOnThePauseScreen_ResumeCountsDownThenPlayGoesOn()
		{
			Boot();
			StartRun();
			Click(PauseButton);
			Assert.True(Player.PausedGame);
			Assert.True(SpawnManager.Instance.GameStopped);
			// The pause button hides while paused.
			Assert.False(Active(PauseButton));
			Frames(() => Screen == UIScreen.Pause && Active("PauseMenu(Clone)"));
			int distance = Player.GetTotalDistance();
			float y = Player.transform.position.y;
			// 100 paused frames must change neither the distance nor the player's height.
			Runtime.Frames(100);
			Assert.Equal(distance, Player.GetTotalDistance());
			Assert.Equal(y, Player.transform.position.y);
			Assert.Contains("End Run", GameSession.ShownTexts());

			Click(Pause + "ResumeButton");
			Assert.False(Active("PauseMenu(Clone)"));
			Countdown countdown = GameSession.Find<Countdown>("Countdown");
			Assert.True(countdown.IsShowing());
			// Runs to 5 frames before the countdown ends: FRAME_TIME times one more than its child
			// count, at 30 frames a second; a FRAME_TIME of 1 with 3 children gives 120 - 5 = 115
			// frames, and the game is still paused then.
			Runtime.Frames((int)(Countdown.FRAME_TIME * (countdown.transform.childCount + 1) * 30) - 5);
			Assert.True(Player.PausedGame);
			Assert.Equal(distance, Player.GetTotalDistance());
			// Play must resume within 20 more frames.
			Frames(() => !Player.PausedGame, 20);
			Assert.False(SpawnManager.Instance.GameStopped);
			Assert.True(Active(PauseButton));
			Runtime.Frames(60);
			Assert.True(Player.GetTotalDistance() > distance);
		}

		[Fact]
		public void EndRunFromPause_BanksTheRunsCoinsAndLeavesToCharSelect_TheNextRunStartsUnpaused()
		{
			Boot();
			StartRun();
			Coin.IncrementSoftValue(7);
			Click(PauseButton);
			Frames(() => Active("PauseMenu(Clone)"));
			Click(Pause + "EndRunButton");
			// Ending the run banks its 7 coins and clears the run's count.
			Assert.Equal(7, Standard);
			Assert.Equal(0, Coin.getTempCollectAmount());
			Assert.Equal(UIScreen.CharSelect, Screen);
			Assert.False(Active("Player"));
			StartRun();
			// The pause must not carry into the next run.
			Assert.False(Player.PausedGame);
			Assert.False(SpawnManager.Instance.GameStopped);
		}
	}
}
