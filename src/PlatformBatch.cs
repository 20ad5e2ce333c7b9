/*
 * Picks weighted-random formations and builds them through the SpawnEngine singleton out of
 * platforms, air and ground enemies, coins and powerup pickups. SpawnRandomPlatformFormation draws
 * a type from formationList, SpawnFormation switches it to one builder method, and the drawn type
 * goes back to the caller. Builders that resize or stack platforms save the static
 * Platform.ShouldSpawnExtensions, hold it false while they spawn, and restore the saved value at
 * the end. Several builders also call AddMaxTrackSpawnSpan with a width derived from what they
 * placed.
 */
using UnityEngine;

public class PlatformBatch
{
	public struct PlatformFormation
	{
		public PlatformFormationType thisType;
		public float cooldownToNextSpawn;
	}

	public enum PlatformFormationType
	{
		None,
		DoubleSideBySide,
		DoubleWithJump,
		RightAir,
		RightAir2,
		RightAirRepeat,
		RightAirRepeat2,
		RightAirRepeatStair,
		RightAirRepeatStair2,
		RightAirRepeatStairPlatform,
		RightAirRepeatStair2Platform,
		HighPlatform,
		FlightBasedCoinWave,
		MagnetPrefab1,
		CrushPrefab1
	}

	public const float ENEMY_OFFSET_Y = 0.2f;

	/// <summary>
	/// Horizontal offset of 0.8 used by DoubleWithJump, by the platform in RightAir2, and by the
	/// upper platform in MagnetPrefab1.
	/// </summary>
	public const float STANDARD_JUMP_GAP_W = 0.8f;

	/// <summary>
	/// Height added per stair step by GetEnemyStairOffset, so steps 1, 2 and 3 sit 0.25, 0.5 and
	/// 0.75 up.
	/// </summary>
	public const float ENEMY_STAIR_STEP_OFFSET_Y = 0.25f;

	/// <summary>
	/// Lift of the cloud platform in HighPlatform through GetHighPlatformOffset(1), which puts it
	/// 1.5 above the first platform.
	/// </summary>
	public const float HIGH_PLATFORM_OFFSET_Y = 1.5f;

	/// <summary>
	/// Length passed to InitStandardSize for the cloud platform.
	/// </summary>
	public const float HIGH_PLATFORM_LENGTH = 3f;

	/// <summary>
	/// Coins in each column of the grid that fills the cloud platform.
	/// </summary>
	public const int HIGH_PLATFORM_VERTICAL_COIN_COUNT = 4;

	/// <summary>
	/// Gap between the end of the first HighPlatform platform and the start of the cloud platform.
	/// It is also part of the span added to the track.
	/// </summary>
	public const float HIGH_PLATFORM_INTRO_SPAN = 0.5f;

	/// <summary>
	/// Span added to the track once FlightBasedCoinWave has spawned its flight pickup.
	/// </summary>
	public const float FLIGHT_COIN_WAVE_INTRO_SPAN = 1.5f;

	/// <summary>
	/// Width passed to SpawnCoinWave.
	/// </summary>
	public const float FLIGHT_COIN_WAVE_SPAN = 6f;

	protected static PlatformBatch instance;

	/// <summary>
	/// Weighted pool for SpawnRandomPlatformFormation, where repeating an entry raises its odds. Of
	/// the 29 slots, HighPlatform has 6. DoubleSideBySide, DoubleWithJump, FlightBasedCoinWave,
	/// MagnetPrefab1 and CrushPrefab1 have 3 each. Each of the eight RightAir variants has 1. None
	/// is absent, so it is never drawn. The declared length must equal the initializer count or the
	/// code will not compile.
	/// </summary>
	private static PlatformFormationType[] formationList = new PlatformFormationType[29]
	{
		PlatformFormationType.DoubleSideBySide,
		PlatformFormationType.DoubleSideBySide,
		PlatformFormationType.DoubleSideBySide,
		PlatformFormationType.DoubleWithJump,
		PlatformFormationType.DoubleWithJump,
		PlatformFormationType.DoubleWithJump,
		PlatformFormationType.RightAir,
		PlatformFormationType.RightAir2,
		PlatformFormationType.RightAirRepeat,
		PlatformFormationType.RightAirRepeat2,
		PlatformFormationType.RightAirRepeatStair,
		PlatformFormationType.RightAirRepeatStair2,
		PlatformFormationType.RightAirRepeatStairPlatform,
		PlatformFormationType.RightAirRepeatStair2Platform,
		PlatformFormationType.HighPlatform,
		PlatformFormationType.HighPlatform,
		PlatformFormationType.HighPlatform,
		PlatformFormationType.HighPlatform,
		PlatformFormationType.HighPlatform,
		PlatformFormationType.HighPlatform,
		PlatformFormationType.FlightBasedCoinWave,
		PlatformFormationType.FlightBasedCoinWave,
		PlatformFormationType.FlightBasedCoinWave,
		PlatformFormationType.MagnetPrefab1,
		PlatformFormationType.MagnetPrefab1,
		PlatformFormationType.MagnetPrefab1,
		PlatformFormationType.CrushPrefab1,
		PlatformFormationType.CrushPrefab1,
		PlatformFormationType.CrushPrefab1
	};

	/// <summary>
	/// Creates the shared instance on first access and returns that same one on every later access.
	/// </summary>
	public static PlatformBatch Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new PlatformBatch();
			}
			return instance;
		}
	}

	protected PlatformBatch()
	{
	}

	public void InitPlatformBatch()
	{
	}

	public PlatformFormationType SpawnRandomPlatformFormation(Vector3 pos, float spanW)
	{
		// Unity's integer Random.Range excludes the upper bound, so index runs from 0 to 28 and
		// every slot can be drawn. For example, slots 14 to 19 all give HighPlatform, a 6 in 29
		// chance.
		int index = Random.Range(0, formationList.Length);
		PlatformFormationType platformFormationType = formationList[index];
		SpawnFormation(platformFormationType, pos, spanW);
		return platformFormationType;
	}

	private void SpawnFormation(PlatformFormationType pft, Vector3 pos, float spanW)
	{
		// Each listed type maps to exactly one builder. None, and any value without a case, spawns
		// nothing.
		switch (pft)
		{
		case PlatformFormationType.DoubleSideBySide:
			SpawnPlatformBesidePlatform(pos, spanW);
			break;
		case PlatformFormationType.DoubleWithJump:
			SpawnPlatformWithJump(pos, spanW);
			break;
		case PlatformFormationType.RightAir:
			SpawnPlatformRightAir(pos, spanW);
			break;
		case PlatformFormationType.RightAir2:
			SpawnPlatformRightAir2(pos, spanW);
			break;
		case PlatformFormationType.RightAirRepeat:
			SpawnPlatformRightAirRepeat(pos, spanW);
			break;
		case PlatformFormationType.RightAirRepeat2:
			SpawnPlatformRightAirRepeat2(pos, spanW);
			break;
		case PlatformFormationType.RightAirRepeatStair:
			SpawnPlatformRightAirRepeatStair(pos, spanW);
			break;
		case PlatformFormationType.RightAirRepeatStair2:
			SpawnPlatformRightAirRepeatStair2(pos, spanW);
			break;
		case PlatformFormationType.RightAirRepeatStairPlatform:
			SpawnPlatformRightAirRepeatStairPlatform(pos, spanW);
			break;
		case PlatformFormationType.RightAirRepeatStair2Platform:
			SpawnPlatformRightAirRepeatStair2Platform(pos, spanW);
			break;
		case PlatformFormationType.HighPlatform:
			SpawnPlatformHighPlatform(pos, spanW);
			break;
		case PlatformFormationType.FlightBasedCoinWave:
			SpawnPlatformFlightBasedCoinWave(pos, spanW);
			break;
		case PlatformFormationType.MagnetPrefab1:
			SpawnPlatformMagnetPrefab1(pos, spanW);
			break;
		case PlatformFormationType.CrushPrefab1:
			SpawnPlatformCrushPrefab1(pos, spanW);
			break;
		}
	}

	private void SpawnPlatformBesidePlatform(Vector3 pos, float spanW)
	{
		SpawnEngine spawnEngine = SpawnEngine.Instance;
		spawnEngine.SpawnPlatform(Vector3.zero, true);
	}

	private void SpawnPlatformWithJump(Vector3 pos, float spanW)
	{
		SpawnEngine spawnEngine = SpawnEngine.Instance;
		spawnEngine.SpawnPlatform(new Vector3(STANDARD_JUMP_GAP_W, 0f, 0f), true);
	}

	private void SpawnPlatformRightAir(Vector3 pos, float spanW)
	{
		SpawnEngine spawnEngine = SpawnEngine.Instance;
		SpawnAirEnemy(spawnEngine, Vector3.zero, true);
	}

	private void SpawnPlatformRightAir2(Vector3 pos, float spanW)
	{
		SpawnEngine spawnEngine = SpawnEngine.Instance;
		SpawnAirEnemy(spawnEngine, Vector3.zero, true);
		// Calls run in order, so the spawn sequence is air enemy, platform 0.8 across, air enemy.
		spawnEngine.SpawnPlatform(new Vector3(STANDARD_JUMP_GAP_W, 0f, 0f), true);
		SpawnAirEnemy(spawnEngine, Vector3.zero, true);
	}

	private void SpawnPlatformRightAirRepeat(Vector3 pos, float spanW)
	{
		SpawnEngine spawnEngine = SpawnEngine.Instance;
		SpawnAirEnemy(spawnEngine, Vector3.zero, true);
		SpawnAirEnemy(spawnEngine, Vector3.zero, true);
	}

	private void SpawnPlatformRightAirRepeat2(Vector3 pos, float spanW)
	{
		SpawnEngine spawnEngine = SpawnEngine.Instance;
		SpawnAirEnemy(spawnEngine, Vector3.zero, true);
		SpawnAirEnemy(spawnEngine, Vector3.zero, true);
		SpawnAirEnemy(spawnEngine, Vector3.zero, true);
	}

	private void SpawnPlatformRightAirRepeatStair(Vector3 pos, float spanW)
	{
		SpawnEngine spawnEngine = SpawnEngine.Instance;
		SpawnAirEnemy(spawnEngine, Vector3.zero, true);
		// The second enemy is lifted 0.25 by stair step 1.
		SpawnAirEnemy(spawnEngine, GetEnemyStairOffset(1), true);
	}

	private void SpawnPlatformRightAirRepeatStair2(Vector3 pos, float spanW)
	{
		SpawnEngine spawnEngine = SpawnEngine.Instance;
		SpawnAirEnemy(spawnEngine, Vector3.zero, true);
		SpawnAirEnemy(spawnEngine, GetEnemyStairOffset(1), true);
		SpawnAirEnemy(spawnEngine, GetEnemyStairOffset(2), true);
	}

	private void SpawnPlatformRightAirRepeatStairPlatform(Vector3 pos, float spanW)
	{
		SpawnEngine spawnEngine = SpawnEngine.Instance;
		SpawnAirEnemy(spawnEngine, Vector3.zero, true);
		SpawnAirEnemy(spawnEngine, GetEnemyStairOffset(1), true);
		// The platform takes stair step 2, 0.5 up, one step above the two enemies.
		spawnEngine.SpawnPlatform(GetEnemyStairOffset(2), true);
	}

	private void SpawnPlatformRightAirRepeatStair2Platform(Vector3 pos, float spanW)
	{
		SpawnEngine spawnEngine = SpawnEngine.Instance;
		SpawnAirEnemy(spawnEngine, Vector3.zero, true);
		SpawnAirEnemy(spawnEngine, GetEnemyStairOffset(1), true);
		SpawnAirEnemy(spawnEngine, GetEnemyStairOffset(2), true);
		// The platform goes on step 3, 0.75 up, above enemies at 0, 0.25 and 0.5.
		spawnEngine.SpawnPlatform(GetEnemyStairOffset(3), true);
	}

	private void SpawnPlatformHighPlatform(Vector3 pos, float spanW)
	{
		SpawnEngine spawnEngine = SpawnEngine.Instance;
		// The flag stays false for every spawn until the restore at the end, and that includes the
		// cloud platform.
		bool shouldSpawnExtensions = Platform.ShouldSpawnExtensions;
		Platform.ShouldSpawnExtensions = false;
		Platform platform = spawnEngine.SpawnPlatform(Vector3.zero, true);
		if (platform != null)
		{
			Vector3 position = platform.transform.position;
			position.z = 0f;
			float halfSpan = platform.GetPlatformSpan() / 2f;
			// Nine coins sit over the platform's midpoint. A column runs from 0.43 to 0.95 in 0.13
			// steps, with pairs 0.13 out at 0.82 and 0.26 out at 0.69, forming a chevron that
			// points up.
			spawnEngine.SpawnCoin(position + new Vector3(halfSpan, 0.43f, 0f));
			spawnEngine.SpawnCoin(position + new Vector3(halfSpan, 0.56f, 0f));
			spawnEngine.SpawnCoin(position + new Vector3(halfSpan, 0.69f, 0f));
			spawnEngine.SpawnCoin(position + new Vector3(halfSpan, 0.82f, 0f));
			spawnEngine.SpawnCoin(position + new Vector3(halfSpan, 0.95f, 0f));
			spawnEngine.SpawnCoin(position + new Vector3(halfSpan - 0.13f, 0.82f, 0f));
			spawnEngine.SpawnCoin(position + new Vector3(halfSpan + 0.13f, 0.82f, 0f));
			spawnEngine.SpawnCoin(position + new Vector3(halfSpan - 0.26f, 0.69f, 0f));
			spawnEngine.SpawnCoin(position + new Vector3(halfSpan + 0.26f, 0.69f, 0f));
			Vector3 pos2 = position;
			// The cloud platform starts 0.5 past the first platform's end and 1.5 higher. For a
			// first platform of span 2, it starts 2.5 right of that platform's position.
			pos2.x += HIGH_PLATFORM_INTRO_SPAN + platform.GetPlatformSpan();
			Platform cloudPlatform = spawnEngine.SpawnPlatform(pos2 + GetHighPlatformOffset(1));
			if (cloudPlatform != null)
			{
				cloudPlatform.InitStandardSize(HIGH_PLATFORM_LENGTH);
				cloudPlatform.HighPlatform = true;
				cloudPlatform.SetVisualType(Platform.VisualType.Cloud);
				Vector3 coinPos = cloudPlatform.transform.position;
				coinPos.z = 0f;
				float platformSpan = cloudPlatform.GetPlatformSpan();
				// x fixes the end bound once. Columns are placed every COIN_SPACING_X from the
				// cloud's left edge while still short of its right edge. Each column holds 4
				// coins, starting 0.3 up and spaced COIN_SPACING_Y.
				for (float x = coinPos.x + platformSpan; coinPos.x < x; coinPos.x += CoinBatch.COIN_SPACING_X)
				{
					for (int i = 0; i < HIGH_PLATFORM_VERTICAL_COIN_COUNT; i++)
					{
						spawnEngine.SpawnCoin(coinPos + new Vector3(0f, 0.3f + i * CoinBatch.COIN_SPACING_Y, 0f));
					}
				}
				// Reserves the intro gap plus the cloud's span on the track. This happens only
				// when the cloud platform spawned.
				SpawnEngine.Instance.AddMaxTrackSpawnSpan(HIGH_PLATFORM_INTRO_SPAN + platformSpan);
			}
		}
		// Restores the caller's value so spawns after this formation see the setting they had
		// before.
		Platform.ShouldSpawnExtensions = shouldSpawnExtensions;
	}

	private void SpawnPlatformFlightBasedCoinWave(Vector3 pos, float spanW)
	{
		SpawnEngine spawnEngine = SpawnEngine.Instance;
		bool shouldSpawnExtensions = Platform.ShouldSpawnExtensions;
		Platform.ShouldSpawnExtensions = false;
		Platform platform = spawnEngine.SpawnPlatform(Vector3.zero, true);
		if (platform != null)
		{
			// The pickup position comes from the platform's right-side top offset, with 0.2 passed
			// along.
			Vector3 topCoinOffset = platform.GetTopCoinOffset(Platform.TopOffsetSide.Right, 0.2f);
			FlightPickup flightPickup = spawnEngine.SpawnFlightPowerupPickup(topCoinOffset);
			if (flightPickup != null)
			{
				spawnEngine.AddMaxTrackSpawnSpan(FLIGHT_COIN_WAVE_INTRO_SPAN);
				// The coin wave is placed only when the flight pickup spawned, starting 0.5 above
				// the pickup height.
				spawnEngine.SpawnCoinWave(FLIGHT_COIN_WAVE_SPAN, new Vector3(0f, topCoinOffset.y + 0.5f, 0f));
			}
		}
		Platform.ShouldSpawnExtensions = shouldSpawnExtensions;
	}

	private void SpawnPlatformMagnetPrefab1(Vector3 pos, float spanW)
	{
		SpawnEngine spawnEngine = SpawnEngine.Instance;
		bool shouldSpawnExtensions = Platform.ShouldSpawnExtensions;
		Platform.ShouldSpawnExtensions = false;
		Vector3 pos2 = pos + new Vector3(STANDARD_JUMP_GAP_W, 0f, 0f);
		pos2.y += 0.75f;
		Platform platform = spawnEngine.SpawnPlatform(pos2);
		if (platform != null)
		{
			platform.InitSize(0.33333334f, 5.3333335f, 0.33333334f, 5.3333335f);
			// The magnet pickup goes 0.9 right of the upper platform's left top coin offset.
			Vector3 pos3 = platform.GetTopCoinOffset(Platform.TopOffsetSide.Left) + new Vector3(0.9f, 0f, 0f);
			spawnEngine.SpawnMagnetPowerupPickup(pos3);
		}
		// pos2 is reused here. Moving it 0.75 down and 0.5 right puts the lower platform at pos
		// plus (1.3, 0, 0), whether or not the upper one spawned.
		pos2.y += -0.75f;
		pos2.x += 0.5f;
		Platform lowerPlatform = spawnEngine.SpawnPlatform(pos2);
		if (lowerPlatform != null)
		{
			lowerPlatform.InitSize(0.33333334f, 4.3333335f, 0.33333334f, 4.3333335f);
			Vector3 topCoinOffset = lowerPlatform.GetTopCoinOffset(Platform.TopOffsetSide.Left);
			topCoinOffset.x += 0.8333334f;
			// Coins start 0.8333 right of the lower platform's left top offset. They continue
			// while short of 4.3333 minus 0.5, that is 3.8333 further on, spaced COIN_SPACING_X,
			// in one row at that offset's height.
			for (float x = topCoinOffset.x + 4.3333335f - 0.5f; topCoinOffset.x < x; topCoinOffset.x += CoinBatch.COIN_SPACING_X)
			{
				spawnEngine.SpawnCoin(topCoinOffset);
			}
			Vector3 position = lowerPlatform.transform.position;
			position.z = 0f;
			// One ground enemy sits 0.2 in from each end of the lower platform and 0.4 up.
			spawnEngine.SpawnGroundEnemy(position + new Vector3(0.2f, 0.4f, 0f), false, true);
			spawnEngine.SpawnGroundEnemy(position + new Vector3(lowerPlatform.GetPlatformSpan() - 0.2f, 0.4f, 0f), false, true);
		}
		// The 7.6 track span is added even when neither platform spawned. CrushPrefab1, by
		// contrast, adds its span only on success.
		spawnEngine.AddMaxTrackSpawnSpan(7.6000004f);
		Platform.ShouldSpawnExtensions = shouldSpawnExtensions;
	}

	private void SpawnPlatformCrushPrefab1(Vector3 pos, float spanW)
	{
		SpawnEngine spawnEngine = SpawnEngine.Instance;
		bool shouldSpawnExtensions = Platform.ShouldSpawnExtensions;
		Platform.ShouldSpawnExtensions = false;
		int coinsPerStack = 3;
		// The platform starts 0.7 right of pos.
		Vector3 pos2 = pos + new Vector3(0.7f, 0f, 0f);
		Platform platform = spawnEngine.SpawnPlatform(pos2);
		if (platform != null)
		{
			platform.InitSize(0.33333334f, 5.1333337f, 0.33333334f, 5.1333337f);
			Vector3 position = platform.transform.position;
			position.z = 0f;
			// The crush pickup goes 0.4 right of the platform's left top coin offset.
			Vector3 pos3 = platform.GetTopCoinOffset(Platform.TopOffsetSide.Left) + new Vector3(0.4f, 0f, 0f);
			spawnEngine.SpawnCrushPowerupPickup(pos3);
			Vector3 enemyPos = position + new Vector3(1.3f, 0f, 0f);
			// Enemies start 1.3 past the platform and repeat every 0.8 over 4.63, at offsets 0 to
			// 4.0, which gives six. Each gets a stack of coinsPerStack coins 0.4 to its right.
			for (float x = enemyPos.x + 5.1333337f - 0.5f; enemyPos.x < x; enemyPos.x += 0.8f)
			{
				spawnEngine.SpawnRandomEnemyNoAir(enemyPos + new Vector3(0f, 0.4f, 0f), false, true);
				for (int i = 0; i < coinsPerStack; i++)
				{
					spawnEngine.SpawnCoin(enemyPos + new Vector3(0.4f, 0.3f + i * CoinBatch.COIN_SPACING_Y, 0f));
				}
			}
			// Added only when the platform spawned.
			spawnEngine.AddMaxTrackSpawnSpan(7.2000003f);
		}
		Platform.ShouldSpawnExtensions = shouldSpawnExtensions;
	}

	private Vector3 GetEnemyStairOffset(int stepNumber)
	{
		// Step n lifts by 0.25 times n on y only, so step 2 gives (0, 0.5, 0).
		return new Vector3(0f, ENEMY_STAIR_STEP_OFFSET_Y * stepNumber, 0f);
	}

	private Vector3 GetHighPlatformOffset(int stepNumber)
	{
		// Step n lifts by 1.5 times n on y. Only step 1 is used here.
		return new Vector3(0f, HIGH_PLATFORM_OFFSET_Y * stepNumber, 0f);
	}

	public BaseEnemy SpawnAirEnemy(SpawnEngine spawnEngine, Vector3 pos, bool onTrack, bool force)
	{
		BaseEnemy baseEnemy = spawnEngine.SpawnAirEnemy(pos, onTrack, force);
		// When no air enemy spawns and a track is current, that track's spawn span grows by 1.
		// With no current track this is skipped, and the null result is still returned to the
		// caller.
		if (baseEnemy == null && spawnEngine.CurrentSpawnTrack != null)
		{
			spawnEngine.CurrentSpawnTrack.AddSpawnSpan(1f);
		}
		return baseEnemy;
	}

	public BaseEnemy SpawnAirEnemy(SpawnEngine spawnEngine, Vector3 pos, bool onTrack)
	{
		// Overload with force set to false; every builder here calls this one.
		return SpawnAirEnemy(spawnEngine, pos, onTrack, false);
	}
}
