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
	public class EndOfRunTests
	{
		const string Chars = "CharMenu(Clone)/Character", Run = "LevelUpMenu(Clone)/TextRendererParent/Run";
		const string Results = "ResultsMenu(Clone)/", Pause = "PauseMenu(Clone)/", PauseButton = "RunnerUI(Clone)/PauseButton";
		static readonly FieldInfo quadPen = typeof(TextRenderer).GetField("quadPen", BindingFlags.NonPublic | BindingFlags.Instance);

		static void Click(params string[] paths) { foreach (string path in paths) GameSession.Click(path); }
		static UIScreen Screen => ScreenManager.Instance.CurrentScreen;
		static bool Active(string path) => Runtime.Find(path) != null;
		static PlayerActions Player => PlayerActions.Instance;
		static int Standard => PlayerManager.Instance.GetInventory().GetBalance(Inventory.Currencies.Standard);
		static List<string> ShownTexts() => Runtime.Objects.Select(go => go.GetComponent<TextRenderer>())
			.Where(t => t != null && t.enabled && Runtime.IsActive(t.gameObject) && (int)quadPen.GetValue(t) > 0)
			.Select(t => LocalizationManager.Instance.GetLocalizedString(t.ThisRenderersText) + t.additionalText).ToList();

		// From a fresh start through the menus into a run with that character, played past its
		// tutorial and the respawn invincibility.
		static void StartRun(int character = 1, bool boot = true)
		{
			if (boot)
				GameSession.Start(frames: 200);
			if (boot)
				Click("MainMenu(Clone)/PlayButton");
			Click(Chars + character, Run);
			Frames(() => !SpawnEngine.Instance.TutorialShowing && !Player.IsInvincible && Player.GetTotalDistance() > 0);
		}

		static void Frames(System.Func<bool> until, int max = 2000)
		{
			for (int i = 0; i < max && !until(); i++)
				Runtime.Frame();
			Assert.True(until());
		}

		// A ground enemy from its pool on the player: the physics step reports the touch.
		static void Die()
		{
			GameSession.Find<ObjectPool>("GroundEnemyParent").Spawn<GroundEnemy>(Player.transform.position);
			Runtime.Frame();
			Assert.True(Player.IsDead);
		}

		static void DieToResults()
		{
			Die();
			Frames(() => Screen == UIScreen.Results && Active("ResultsMenu(Clone)"));
		}

		[Fact]
		public void Pause_StopsAndFreezesTheRunOnThePauseScreen_ResumeCountsDownThenPlayGoesOn()
		{
			StartRun();
			Click(PauseButton);
			Assert.True(Player.PausedGame);
			Assert.True(SpawnManager.Instance.GameStopped);
			Assert.False(Active(PauseButton));
			Frames(() => Screen == UIScreen.Pause && Active("PauseMenu(Clone)"));
			int distance = Player.GetTotalDistance();
			float y = Player.transform.position.y;
			Runtime.Frames(100);
			Assert.Equal(distance, Player.GetTotalDistance());
			Assert.Equal(y, Player.transform.position.y);
			Assert.Contains("End Run", ShownTexts());

			Click(Pause + "ResumeButton");
			Assert.False(Active("PauseMenu(Clone)"));
			Countdown countdown = GameSession.Find<Countdown>("Countdown");
			Assert.True(countdown.IsShowing());
			Runtime.Frames(140);
			Assert.True(Player.PausedGame);
			Assert.Equal(distance, Player.GetTotalDistance());
			Frames(() => !Player.PausedGame, 20);
			Assert.False(SpawnManager.Instance.GameStopped);
			Assert.True(Active(PauseButton));
			Runtime.Frames(60);
			Assert.True(Player.GetTotalDistance() > distance);
		}
	}
}
