// The bonus game (issue 7) through the real components: opened in place of Results when a run ends
// with unspent bonus coins, fired with the mouse, the ball's award paid into standard currency, then
// the next shot or the exit, which ends the run as Results' back does.
using System.Collections.Generic;
using System.Linq;
using ALRITRA.Engine.BonusGame;
using ALRITRA.Engine.Gfx;
using ALRITRA.Engine.Player;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Registers itself with the bonus game as its listener, so each ball that lands in a barrel is
	/// appended to entered; the tests read that list to know when a shot has ended and which barrel
	/// paid.
	/// </summary>
	public class BonusGameTests : BonusGameListener
	{
		/// <summary>
		/// Only OnBallEnteredBarrel adds here, one entry per ball in arrival order, so Shoot can
		/// wait on the count growing by one.
		/// </summary>
		readonly List<Barrel> entered = new List<Barrel>();
		/// <summary>
		/// Null until Listen runs; every test that needs it calls Listen once the bonus game
		/// exists.
		/// </summary>
		BonusGame game;

		static int Standard => PlayerManager.Instance.GetInventory().GetBalance(Inventory.Currencies.Standard);
		/// <summary>
		/// Runtime.Find looks at active objects only by default, so a disabled bonus UI counts as
		/// closed.
		/// </summary>
		static bool Open => Runtime.Find("BonusGameUI(Clone)") != null;

		void Listen()
		{
			// GameSession.Find also searches inactive objects and fails the test when no such
			// object exists, so this must come after the bonus game has been created.
			game = GameSession.Find<BonusGame>("BonusGame(Clone)");
			game.AddListener(this);
		}

		/// <summary>
		/// Skips the run entirely: a fresh session, the given number of bonus coins counted one by
		/// one, the bonus screen opened directly, then two frames for it to set up.
		/// </summary>
		void OpenWithCoins(int coins)
		{
			GameSession.Start();
			for (int i = 0; i < coins; i++)
				Coin.IncrementBonusCollectedAmount();
			ScreenManager.Instance.ShowBonusGame();
			Listen();
			Runtime.Frames(2);
		}

		Barrel Shoot()
		{
			int before = entered.Count;
			// One press at the screen origin fires the gun; after the next frame the gun must be
			// unable to fire, which shows the shot was taken.
			HostInput.PressMouse(Vector3.zero);
			Runtime.Frame();
			Assert.False(game.CanFireGun());
			// Up to 3000 frames, 100 seconds at the 30 frames a second these tests count with, for
			// the ball to reach a barrel; the assert after it fails if none, or more than one, was
			// entered.
			for (int i = 0; i < 3000 && entered.Count == before; i++)
				Runtime.Frame();
			Assert.Equal(before + 1, entered.Count);
			return entered[before];
		}

		[Fact]
		public void RunEndedWithBonusCoins_OpensInPlaceOfResults_EachShotPaysItsBarrel_ThenTheExitEndsTheRun()
		{
			// 200 boot frames, then the main menu, character 1 and the run, each tap followed by
			// 30 frames for the screen change to finish.
			GameSession.Start(frames: 200);
			foreach (string button in new[] { "PlayButton", "Character1", "Run" })
			{
				GameSession.Click(button);
				Runtime.Frames(30);
			}
			Coin.IncrementSoftValue(25);
			Coin.IncrementBonusCollectedAmount();
			Coin.IncrementBonusCollectedAmount();
			// The run's collected coins are banked along with the awards, so the final balance
			// must be the balance now plus that amount plus each barrel's award.
			int expected = Standard + Coin.getTempCollectAmount();
			GameObject enemy = GameObject.Find("GroundEnemyParent").transform.GetChild(0).gameObject;
			// Reporting a collision with a ground enemy kills the player; up to 600 frames are
			// then given for the bonus UI to open.
			PlayerActions.Instance.OnBasePlayerCollision(enemy, enemy.transform);
			for (int i = 0; i < 600 && !Open; i++)
				Runtime.Frame();

			Assert.True(Open);
			Assert.Contains("BGM_Alt_Run", Runtime.PlayingLoopClips());
			Listen();
			Runtime.Frames(10);
			// Results is not active: the bonus game has taken its place.
			Assert.False(Runtime.IsActive(ScreenManager.Instance.GetScreen(ScreenManager.UIScreen.Results)));
			for (int shot = 1; shot <= 2; shot++)
			{
				Barrel barrel = Shoot();
				expected += barrel.GetAward();
				Assert.Equal(2 - shot, Coin.GetUnspentBonusCoinsCount());
				// One frame past the award display time at 30 frames a second, truncated: a time
				// of 1.5 seconds would give 45 + 1 = 46 frames.
				Runtime.Frames((int)(BonusGameUI.SHOW_AWARD_TIME * 30) + 1);
				// After the first shot a coin is left, so the game stays open and ready to fire;
				// after the second it must be closed or unable to fire.
				Assert.Equal(shot == 1, Open && game.CanFireGun());
			}
			Assert.Equal(expected, Standard);
			Assert.Equal(0, Coin.getTempCollectAmount());
			Assert.Contains("BGM_Main_Menu", Runtime.PlayingLoopClips());
			// The tap landing on LevelUp shows the exit reached character select with character 1
			// still playable.
			GameSession.Click("Character1");
			Assert.Equal(ScreenManager.UIScreen.LevelUp, ScreenManager.Instance.CurrentScreen);
		}

		[Fact]
		public void BackButton_LeavesWithCoinsLeft_AndClearsTheRunsCounts()
		{
			// Coins counted after the bonus game opens still belong to the run; the exit must
			// clear them along with the unspent bonus coin count.
			OpenWithCoins(2);
			Coin.IncrementSoftValue(7);
			GameSession.Click("BonusGameBackButton");
			Assert.False(Open);
			Assert.Equal(ScreenManager.UIScreen.CharSelect, ScreenManager.Instance.CurrentScreen);
			Assert.Equal(0, Coin.GetUnspentBonusCoinsCount());
			Assert.Equal(0, Coin.getTempCollectAmount());
		}

		/// <summary>
		/// Each row gives a peg kind and the upward speed expected right after the bounce; for a
		/// plain peg it is BALL_COLLISION_SPEED_SCALE times START_SPEED less one 1/30 s frame of
		/// BALL_GRAVITY.
		/// </summary>
		[Theory]
		[InlineData(typeof(Peg), Peg.BALL_COLLISION_SPEED_SCALE * (Ball.START_SPEED - Ball.BALL_GRAVITY / 30f))]
		[InlineData(typeof(PegBumper), PegBumper.BALL_COLLISION_SPEED_MAGNITUDE)]
		[InlineData(typeof(PegGum), PegGum.BALL_COLLISION_SPEED_MAGNITUDE)]
		public void BallFallingOnAPeg_BouncesBackUpAtTheSpeedItsKindGives(System.Type kind, float speedAfter)
		{
			OpenWithCoins(1);
			// GetComponentsInChildren(kind) can also return components of types derived from kind,
			// so the filter keeps the first whose type is exactly kind.
			Transform peg = game.GetActiveLevel().GetComponentsInChildren(kind).First(p => p.GetType() == kind).transform;
			Ball ball = game.GetBallPool().GetComponent<ObjectPool>().Spawn<Ball>();
			// The centre distance at which ball and peg touch; the ball starts 0.05 above it,
			// falling at 90 units a second, which covers 3 units in one 1/30 s frame, so the first
			// frame must catch the contact within its step.
			float contact = ball.GetRadius() + ball.GetObjectRadius(peg);
			ball.transform.localPosition = peg.localPosition + new Vector3(0, contact + 0.05f, 0);
			ball.SetStartSpeed(-90f);

			Runtime.Frame();
			// After the first frame the ball must sit exactly at the contact height, to 4 decimal
			// places.
			Assert.Equal(peg.localPosition.y + contact, ball.transform.localPosition.y, 4);
			float y = ball.transform.localPosition.y;
			Runtime.Frame();
			// The speed is read from the rise over the second frame, with a one-frame BALL_GRAVITY
			// term so it compares with the speed given at the bounce; checked to 2 decimal places.
			float speed = (ball.transform.localPosition.y - y) / Time.deltaTime - Ball.BALL_GRAVITY * Time.deltaTime;
			Assert.Equal(speedAfter, speed, 2);
		}

		[Fact]
		public void BallFallingOutOfTheBoard_IsCollectedByTheBarrelUnderIt_WhichPaysItsAward()
		{
			OpenWithCoins(1);
			ObjectPool pool = game.GetBallPool().GetComponent<ObjectPool>();
			// For each slot the ball starts at that barrel's x, at y -0.95, falling at 90 units a
			// second, and one frame must carry it out of the board; this relies on the barrel
			// pool's children being in slot order.
			for (int slot = 0; slot < Ball.SLOT_COUNT; slot++)
			{
				Transform barrel = game.GetBarrelPool().transform.GetChild(slot);
				int standard = Standard;
				Ball ball = pool.Spawn<Ball>();
				ball.transform.localPosition = new Vector3(barrel.localPosition.x, -0.95f, 0);
				ball.SetStartSpeed(-90f);
				Runtime.Frame();
				// The ball must be back in its pool, the listener's last barrel must be the one
				// under it, and the balance must have risen by exactly that barrel's award.
				Assert.False(ball.ActiveInPool);
				Assert.Same(barrel.GetComponent<Barrel>(), entered.Last());
				Assert.Equal(standard + entered.Last().GetAward(), Standard);
			}
		}

		/// <summary>
		/// Only barrel entries are recorded; the other callbacks are left empty because no test
		/// checks them.
		/// </summary>
		void BonusGameListener.OnBallEnteredBarrel(BonusGame bonusGame, Barrel barrel, int number, int barrelCount) { entered.Add(barrel); }
		void BonusGameListener.OnLevelChanged(BonusGame bonusGame, int index) { }
		void BonusGameListener.OnBallSpawned(BonusGame bonusGame, Ball ball) { }
		void BonusGameListener.OnBallCollidedWithPeg(BonusGame bonusGame, Transform peg) { }
		void BonusGameListener.OnGunTargetSet(BonusGame bonusGame, float to, float currentPos) { }
		void BonusGameListener.OnGunFired(BonusGame bonusGame, Vector3 muzzle) { }
	}
}
