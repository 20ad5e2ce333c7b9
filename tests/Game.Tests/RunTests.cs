// Issue 5: the run. Each job is driven from input through the real components, as the host does.
using System.IO;
using System.Linq;
using ALRITRA.Engine.Gfx;
using ALRITRA.Engine.Player;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using PlayerState = PlayerActions.PlayerState;
using StatIDs = ALRITRA.Engine.Player.Stats.StatIDs;

namespace Game.Tests
{
	public class RunTests
	{
		/// <summary>
		/// Left and Right are screen points at a quarter and three quarters of the 960-unit width
		/// that Tap also uses, at height 320, so Tap(0.25f) presses the same x as Left (0.25 × 960
		/// = 240).
		/// </summary>
		static readonly Vector2 Left = new Vector2(240, 320), Right = new Vector2(720, 320);

		static PlayerActions Player => PlayerActions.Instance;
		static SessionStats Session => SpawnManager.Instance.MainSessionStats;

		// Boots and goes Play, first character, LevelUp, giving that character a stat level first.
		static string OpenLevelUp(StatIDs stat = StatIDs.Dash, byte level = 0)
		{
			// The string returned by Start is used as a directory: the first test joins it with
			// the save file name.
			string data = GameSession.Start(frames: 30);
			// Character one gets its stat level while still on the start screen, before Play, the
			// character and LevelUp are clicked through.
			PlayerManager.Instance.GetCharacterStats(CharacterStats.CharacterIDs.one).SetStatLevel(stat, level);
			GameSession.Click("PlayButton");
			GameSession.Click("Character1");
			return data;
		}

		static void ClickRun(StatIDs stat = StatIDs.Dash, byte level = 0)
		{
			OpenLevelUp(stat, level);
			GameSession.Click("TextRendererParent/Run");
		}

		// A run with its tutorial tapped through and the player back on the ground.
		static void StartRun(StatIDs stat = StatIDs.Dash, byte level = 0)
		{
			ClickRun(stat, level);
			TapThroughTutorial();
		}

		static void TapThroughTutorial()
		{
			// The taps follow the tutorial's order as the first test walks it: left jumps, right
			// attacks in the air, middle ends it. The gaps of 15 and 40 frames give each step time
			// to play out before the assert that the tutorial is gone.
			Runtime.Frames(20);
			Tap(0.25f); Runtime.Frames(15);
			Tap(0.75f); Runtime.Frames(15);
			Tap(0.5f); Runtime.Frames(40);
			Assert.False(SpawnEngine.Instance.TutorialShowing);
		}

		static void Tap(float x)
		{
			// The fraction is scaled by 960 to a screen x, with y fixed at 320, and one frame is
			// run so the press is read.
			HostInput.PressMouse(new Vector3(x * 960, 320, 0));
			Runtime.Frame();
		}

		// The host's "touch left|right N": held N frames, then lifted.
		static void Touch(Vector2 at, int frames)
		{
			// Only the first held frame is Began and the rest are Stationary, so frames = 1 is a
			// tap and frames = 8 a hold. Either way, frames + 1 frames run.
			for (int i = 0; i < frames; i++)
			{
				HostInput.SetTouch(at, i == 0 ? TouchPhase.Began : TouchPhase.Stationary);
				Runtime.Frame();
			}
			HostInput.SetTouch(at, TouchPhase.Ended);
			Runtime.Frame();
			// Touches are cleared after the Ended frame so no touch carries into the frames that
			// follow.
			HostInput.ClearTouches();
		}

		static T Active<T>(string pool) where T : SpawnObject
		{
			Transform parent = GameObject.Find(pool).transform;
			// Walks the pool's children in order and returns the first active one, or null when
			// none is active.
			return Enumerable.Range(0, parent.childCount).Select(i => parent.GetChild(i).GetComponent<T>()).FirstOrDefault(so => so.IsActive);
		}

		// Takes an item from its pool (or one already out, when the run has used them all) and puts it
		// in front of the player's gather point, as the spawn engine places what it spawns.
		static T Place<T>(string pool, float dx, float dy = 0) where T : SpawnObject
		{
			// Spawn gives null once the pool has nothing left, and then an item already out is
			// moved instead. Activate is called only on a newly spawned item.
			T item = GameObject.Find(pool).GetComponent<ObjectPool>().Spawn<T>();
			if (item == null)
				return Move(Active<T>(pool), dx, dy);
			Move(item, dx, dy).Activate();
			return item;
		}

		static T Move<T>(T item, float dx, float dy = 0) where T : Component
		{
			// The position is the gather point plus the offset, so dx is how far ahead of the
			// player the item lands and dy how far above it.
			item.transform.position = Player.GetGatherPos() + new Vector3(dx, dy, 0);
			return item;
		}

		static float MaxHeight(int frames)
		{
			// The starting height counts, so the result is never below where the player stood when
			// it was called.
			float top = Player.GetPos().y;
			for (int i = 0; i < frames; i++)
			{
				Runtime.Frame();
				top = System.Math.Max(top, Player.GetPos().y);
			}
			return top;
		}

		[Fact]
		public void StartRun_ZoomsOutToTheTutorialWhoseTapsJumpAttackAndResumeSpawning()
		{
			// The save is deleted before Run is clicked, so the later File.Exists shows that Run
			// writes it again.
			string save = Path.Combine(OpenLevelUp(), "SaveDataV7.dat");
			File.Delete(save);
			GameSession.Click("TextRendererParent/Run");
			Assert.False(SpawnManager.Instance.GameStopped);
			Assert.Equal(new[] { "BGM_Run" }, Runtime.PlayingLoopClips());
			Assert.True(File.Exists(save));
			Assert.Equal(PlayerState.Alive, Player._currentPlayerState);
			// Twenty frames lets the zoom out finish, after which the tutorial is up and spawning
			// is paused.
			Runtime.Frames(20);
			Assert.Null(Runtime.Find("Truck"));
			Tutorial tutorial = SpawnEngine.Instance.GetTutorial();
			Assert.True(tutorial.IsShowing());
			Assert.True(SpawnEngine.Instance.SpawningPaused);

			Tap(0.25f);
			Assert.True(Player.GetComponent<Rigidbody>().velocity.y > 0);
			Runtime.Frames(15);
			Tap(0.75f);
			// The right tap comes while the player is still in the air from the left tap, so it
			// gives Anchoring rather than a dash.
			Assert.Equal(PlayerState.Anchoring, Player._currentPlayerState);
			Assert.NotNull(Runtime.Find("Tutorial/CoinInstruction"));
			Runtime.Frames(15);
			Tap(0.5f);
			Runtime.Frames(2);
			Assert.False(tutorial.IsShowing());
			Assert.False(SpawnEngine.Instance.SpawningPaused);
			Assert.NotNull(Runtime.Find("RunnerUI(Clone)"));
		}

		[Fact]
		public void Tutorial_TheTimeCapWithTheRightPanelUp_EndsItAndLeavesTheCoinInstructionItsFullSize()
		{
			ClickRun();
			// The full scale is read before any tap, so the assert at the end can show the
			// instruction came back to that size after the timed end.
			Runtime.Frames(20);
			Vector3 full = GameSession.Find<Transform>("Tutorial/CoinInstruction").localScale;
			Tap(0.25f);
			// Only the left tap is given; the 300 frames let the tutorial end on its time cap with
			// no middle tap.
			Runtime.Frames(300);
			Assert.False(SpawnEngine.Instance.TutorialShowing);
			Assert.Null(Runtime.Find("Tutorial/CoinInstruction"));
			Assert.Equal(full, GameSession.Find<Transform>("Tutorial/CoinInstruction").localScale);
		}

		[Fact]
		public void Jumps_TapHoldAndDoubleJumpRiseAndLandBackOnTheGround()
		{
			StartRun(StatIDs.Jump, 1);
			Touch(Left, 1);
			// A one-frame touch is a tap jump; its peak is the base that the held jump at 160 must
			// more than double.
			float tap = MaxHeight(40);
			Assert.True(Player.IsOnGround);
			Assert.Equal(PlayerState.Alive, Player._currentPlayerState);
			Assert.Equal(0f, Player.GetPos().y, 3);

			Touch(Left, 8);
			float hold = MaxHeight(50);
			Assert.True(hold > tap * 2, $"hold {hold} tap {tap}");

			Touch(Left, 1);
			// Six frames after the third ground jump the player is still airborne, so the next tap
			// counts as the one mid-air jump. The three standing jumps are the ones at 154, 160
			// and 164.
			Runtime.Frames(6);
			Touch(Left, 1);
			Assert.True(Player.GetComponent<Rigidbody>().velocity.y > 0);
			Assert.Equal(1, Session.MidAirJumpCount);
			Assert.Equal(3, Session.StandingGroundJumpCount);
			Runtime.Frames(60);
			Assert.True(Player.IsOnGround);
		}

		// A ramp as RampBatch lays one, dx ahead of the player's feet.
		static Platform Ramp(float dx)
		{
			// Extensions are off for this single spawn only and switched back on at once, so the
			// ramp is one platform and later spawns are unaffected.
			Platform.ShouldSpawnExtensions = false;
			Platform ramp = SpawnEngine.Instance.SpawnPlatform(Player.GetPos() + new Vector3(dx, 0, 0));
			Platform.ShouldSpawnExtensions = true;
			ramp.InitRamp(1f / 3f, 0.5f, 1f / 3f, Platform.RAMP_ANGLE);
			return ramp;
		}

		[Fact]
		public void Attacks_DashOnTheGroundSlamInTheAirAndADashBreaksARamp()
		{
			StartRun();
			Touch(Right, 1);
			Assert.Equal(PlayerState.Attacking, Player._currentPlayerState);
			Assert.True(Runtime.Find("Player/BackEffect").GetComponent<Renderer>().enabled);
			// The dash holds Attacking for about 15 frames, then Cooldown, and Alive again within
			// 30 more.
			Runtime.Frames(15);
			Assert.Equal(PlayerState.Cooldown, Player._currentPlayerState);
			Runtime.Frames(30);
			Assert.Equal(PlayerState.Alive, Player._currentPlayerState);

			Touch(Left, 8);
			Touch(Right, 1);
			Assert.Equal(PlayerState.Anchoring, Player._currentPlayerState);
			// A right touch while still rising from the held jump slams down, with downward speed
			// past 4.
			Assert.True(Player.GetComponent<Rigidbody>().velocity.y < -4);
			Runtime.Frames(20);
			Assert.True(Player.IsOnGround);
			Assert.Equal(PlayerState.Alive, Player._currentPlayerState);

			// The 30 frames let the cooldown pass so the next right touch dashes again; the ramp
			// 0.55 ahead is reached within 6 frames.
			Runtime.Frames(30);
			Touch(Right, 1);
			Platform ramp = Ramp(0.55f);
			Runtime.Frames(6);
			Assert.False(ramp.IsActive);
			Assert.Equal(1, Session.RampsDestroyedCount);
		}

		[Fact]
		public void Landing_OnAPlatformFromAJumpAndUpARamp()
		{
			StartRun();
			Touch(Left, 8);
			// The loop waits for the peak of the jump; the platform is then put just ahead and
			// below, so the falling player lands on it.
			while (Player.GetComponent<Rigidbody>().velocity.y > 0)
				Runtime.Frame();
			Platform platform = SpawnEngine.Instance.SpawnPlatform(Player.GetPos() + new Vector3(0.1f, -0.2f, 0));
			Runtime.Frames(8);
			Assert.True(Player.IsOnGround);
			Assert.Equal(PlayerState.Alive, Player._currentPlayerState);
			// Landing is checked to three decimals: the player's feet rest on the top of the
			// platform's collider.
			Assert.Equal(platform.GetMeshMaker().collider.bounds.max.y, Player.collider.bounds.min.y, 3);
			Runtime.Frames(60);
			Assert.Equal(0f, Player.GetPos().y, 3);

			Ramp(0.55f);
			float top = MaxHeight(40);
			Assert.True(top > 0.5f, "rode up to " + top);
			Runtime.Frames(40);
			Assert.True(Player.IsOnGround);
			Assert.Equal(0f, Player.GetPos().y, 3);
		}

		/// <summary>
		/// The run's coin total; the test below reads it after each pickup.
		/// </summary>
		static int Coins => Coin.getTempCollectAmount();

		[Fact]
		public void Coins_PassingThemCountsGoldBlueGreenChainPremiumAndBonusOnTheScore()
		{
			StartRun();
			// Traced totals: gold adds 1 (1), a flying coin 5 (6), each green 2 (8, then 12),
			// premium 1 (13) and bonus 25 (38).
			Coin gold = Place<Coin>("CoinParent", 1f);
			Runtime.Frames(15);
			Assert.False(gold.IsActive);
			Assert.Equal(1, Coins);

			Place<FlyingCoin>("FlyingCoinParent", 0.5f);
			Runtime.Frames(10);
			Assert.Equal(6, Coins);

			// A green chain starts by chance on a coin spawn; then every other coin spawn is green.
			while (Active<RareCoin>("RareCoinParent") == null)
				SpawnEngine.Instance.SpawnCoin(Player.GetGatherPos() + new Vector3(4, 0, 0));
			Move(Active<RareCoin>("RareCoinParent"), 0.5f);
			Runtime.Frames(5);
			Assert.Equal(8, Coins);
			// The coin is spawned at the origin and at once moved ahead; the assert shows the
			// spawn right after the chain's green is green again.
			Assert.IsType<RareCoin>(Move(SpawnEngine.Instance.SpawnCoin(Vector3.zero), 0.5f));
			Runtime.Frames(5);
			Assert.Equal(12, Coins);
			Assert.Equal(2, SpawnEngine.Instance.GetRareCoinsCollected());

			Place<PremiumCoin>("PremiumCoinParent", 0.5f);
			Runtime.Frames(5);
			Assert.Equal(13, Coins);
			Assert.Equal(1, PlayerManager.Instance.GetInventory().GetBalance(Inventory.Currencies.Premium));

			Place<BonusCoin>("BonusCoinParent", 0.5f);
			Runtime.Frames(5);
			Assert.Equal(38, Coins);
			Assert.Equal(1, Coin.GetUnspentBonusCoinsCount());
			// The score shows the 38 coins right-aligned with three leading spaces.
			Assert.Equal("   38", Runtime.Find("RunnerUI(Clone)/Score").GetComponent<TextRenderer>().additionalText);
		}

		static bool Shown(string path) => Runtime.Find(path).GetComponent<Renderer>().enabled;

		static void AssertBanner(string icon, string text)
		{
			Assert.True(Shown("PowerupBanner/Background") && Shown("PowerupBanner/" + icon));
			Assert.Equal(text, Runtime.Find("PowerupBanner/Text").GetComponent<TextRenderer>().additionalText);
		}

		[Fact]
		public void Powerups_PickupsActivateMeterPlanesAndBannerAndTheLastEndsWhenItsTimeRunsOut()
		{
			StartRun();
			Place<CrushPickup>("CrushPickupParent", 0.3f);
			Runtime.Frame();
			Assert.True(Player.CanCrush);
			Assert.True(Shown("Player/PowerupMeter/Base/Fill") && Shown("Player/PowerupPlanesParent/PowerupPlane") && Shown("Player/PowerupPlanesParent/PowerupFx"));
			AssertBanner("IconCrash", "Crash");
			Assert.Equal(1, Session.CrushPowerupCollectedCount);

			Place<FlightPickup>("FlightPickupParent", 0.3f);
			Runtime.Frame();
			// Each new pickup replaces the previous power: flight switches crush off, and magnet
			// switches flight off.
			Assert.True(Player.CanFly && !Player.CanCrush);
			Assert.Equal(-4f, Physics.gravity.y);
			AssertBanner("IconFly", "Flight");

			Place<MagnetPickup>("MagnetPickupParent", 0.3f);
			Runtime.Frame();
			Assert.True(Player.CanMagnetize && !Player.CanFly);
			AssertBanner("IconMagnet", "Magnet");
			// A coin passing a unit above the player is pulled in.
			Coin coin = Place<Coin>("CoinParent", 0.3f, 1f);
			Runtime.Frames(20);
			Assert.False(coin.IsActive);
			Assert.Equal(1, Coins);

			Runtime.Frames(50);
			// About 71 frames after the magnet was taken the meter reads half, to one decimal; by
			// 156 frames the power, meter, planes and banner are all gone.
			Assert.Equal(0.5f, Runtime.Find("Player/PowerupMeter/Base/Fill").transform.localScale.x, 1);
			Runtime.Frames(85);
			Assert.False(Player.CanMagnetize);
			Assert.False(Shown("Player/PowerupMeter/Base/Fill"));
			Assert.Null(Runtime.Find("Player/PowerupPlanesParent"));
			Assert.False(Shown("PowerupBanner/Background"));
		}

		[Fact]
		public void Enemies_ADashBopOrCrushKillsThemAndTouchingOneOtherwiseKillsThePlayer()
		{
			// The tutorial is left up here so the enemy can be placed while the player is still
			// invincible after the respawn.
			ClickRun();
			// Just after the respawn the player is invincible.
			Assert.True(Player.IsInvincible);
			// The enemy sits right at the player's position, 0.3 below the gather point, and three
			// frames of contact still leave the player alive.
			Place<GroundEnemy>("GroundEnemyParent", 0f, -0.3f);
			Runtime.Frames(3);
			Assert.False(Player.IsDead);
			TapThroughTutorial();

			Touch(Right, 1);
			GroundEnemy dashed = Place<GroundEnemy>("GroundEnemyParent", 0.3f, -0.3f);
			Runtime.Frames(4);
			Assert.False(dashed.IsActive);
			Assert.Equal(1, Session.GroundEnemiesDestroyedCount);
			Runtime.Frames(50);

			Touch(Left, 8);
			// The offset subtracts the player's height at that moment; the right touch that
			// follows slams down onto the enemy.
			BounceEnemy bopped = Place<BounceEnemy>("BounceEnemyParent", 0f, -0.3f - Player.GetPos().y);
			Touch(Right, 1);
			Runtime.Frames(10);
			Assert.False(bopped.IsActive);
			Assert.Equal(1, Session.BopJumpCount);
			Runtime.Frames(40);

			Place<CrushPickup>("CrushPickupParent", 0.3f);
			// The enemy is 0.1 further ahead than the crush pickup, so the pickup is reached
			// first.
			AirEnemy crushed = Place<AirEnemy>("AirEnemyParent", 0.4f, -0.3f);
			Runtime.Frames(10);
			Assert.False(crushed.IsActive);
			Assert.Equal(3, Session.EnemiesDestroyedCount);
			Assert.False(Player.IsDead);

			// Once the crush has run out, a touch is deadly.
			Runtime.Frames(160);
			Place<GroundEnemy>("GroundEnemyParent", 0.3f, -0.3f);
			Runtime.Frames(5);
			Assert.True(Player.IsDead);
			Assert.True(SpawnManager.Instance.GameStopped);
		}

		[Fact]
		public void Progress_SpeedStepsUpDistanceCountsAndThePipeSwapsTheBackground()
		{
			StartRun();
			Renderer backdrop = Runtime.Find("BackgroundHandler/BGMovingPlane").GetComponent<Renderer>();
			Assert.Equal("LandfillBG1_Tile", backdrop.material.mainTexture.name);
			Runtime.Frames(300);
			// After 300 frames the scroll speed reads 1.2 and the distance is between 90 and 110.
			Assert.Equal(1.2f, SpawnEngine.Instance.GlobalScrollSpeed, 3);
			Assert.InRange(Player.GetTotalDistance(), 90, 110);
			Assert.NotNull(Runtime.Find("TransitionPipe/PipeFront"));
			// Frames run until the backdrop texture changes, and by then the pipe has reached x 0
			// or less.
			while (backdrop.material.mainTexture.name == "LandfillBG1_Tile")
				Runtime.Frame();
			Assert.True(Runtime.Find("TransitionPipe").transform.position.x <= 0);
			// The new style comes from the texture name: "BeachBG1_Tile" becomes "Beach", then
			// "Ocean", which selects ScenerySpawnerOcean.
			string style = backdrop.material.mainTexture.name.Replace("BG1_Tile", "").Replace("Beach", "Ocean");
			Assert.True(Runtime.Find("ScenerySpawner" + style).GetComponent<ScenerySpawner>().enabled);
			Assert.False(Runtime.Find("ScenerySpawnerLandfill").GetComponent<ScenerySpawner>().enabled);
		}

		[Fact]
		public void HoldJump_AHigherJumpStatHoldsTheJumpLonger()
		{
			StartRun(StatIDs.JumpHeight, 3);
			// The base hold is 0.15 s (five frames); the top stat allows 1.6 times that.
			for (int i = 0; i < 10; i++)
			{
				HostInput.SetTouch(Left, i == 0 ? TouchPhase.Began : TouchPhase.Stationary);
				Runtime.Frame();
				// With JumpHeight at 3, JumpCounter stays 0 for the first nine held frames and
				// reads 1 only on the tenth. The touches are then cleared with no Ended phase.
				Assert.Equal(i < 9 ? 0 : 1, Player.JumpCounter);
			}
			HostInput.ClearTouches();
		}

		[Fact]
		public void PlatformFormations_WithEveryPlatformOutSpawnWithoutFailing()
		{
			StartRun();
			Vector3 far = new Vector3(20, 0, 0);
			// Spawning far off until SpawnPlatform returns null takes every platform out of its
			// pool.
			while (SpawnEngine.Instance.SpawnPlatform(far) != null) { }
			int tries = 0;
			// Formations are drawn until MagnetPrefab1 comes up, and the test fails on the
			// hundredth try without it. Even after that formation no magnet pickup is active.
			while (PlatformBatch.Instance.SpawnRandomPlatformFormation(far, 1f) != PlatformBatch.PlatformFormationType.MagnetPrefab1)
				Assert.True(++tries < 100);
			Assert.Null(Active<MagnetPickup>("MagnetPickupParent"));
		}
	}
}
