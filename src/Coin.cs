/*
 * Loads six-frame texture sets for each coin colour and animates every coin from one static frame
 * index. It also keeps static run-wide counters for collected coins, spawns and bonus coins.
 * MoveAnimationAhead advances the shared frame for all coins at once, and each coin's Tick applies
 * that frame to its own material. Every Awake reloads the textures and zeroes the counters, as
 * does ResetCollectAmount.
 */
using UnityEngine;
using System;
using ALRITRA.Engine;

[Serializable]
public class Coin : Pickup
{
  protected static Texture2D[] goldCoinImageSet = null;
  protected static Texture2D[] blueCoinImageSet;
  protected static Texture2D[] greenCoinImageSet;
  protected static Texture2D[] premiumCoinImageSet;
  protected static Texture2D[] bonusCoinImageSet;

  /// <summary>
  /// Shared by all coins and subclasses so every coin shows the same frame. It indexes the
  /// six-entry sets and wraps to 0 after 5.
  /// </summary>
  protected static int animationIndex = 0;
  private static float timer;

  private static int temporaryCollectAmount = 0;
  private static int temporaryPremiumSpawnCount = 0;
  private static int temporaryBonusCoinSpawnCount = 0;
  private static int temporaryBonusCollectAmount = 0;
  private static int bonusCoinsSpentCount = 0;

  protected string filePath = "Textures/Collectables/";

  private void Awake()
  {
    goldCoinImageSet = new Texture2D[6];
    blueCoinImageSet = new Texture2D[6];
    greenCoinImageSet = new Texture2D[6];
    premiumCoinImageSet = new Texture2D[6];
    bonusCoinImageSet = new Texture2D[6];

    for (int i = 0; i < 6; i++)
    {
      // Frame i of each set loads from a path ending in _i, for example Gold_Coin/Gold_Coin_0
      // through Gold_Coin_5.
      goldCoinImageSet[i] = (Texture2D)Resources.Load(filePath + "Gold_Coin/Gold_Coin_" + i);
      blueCoinImageSet[i] = (Texture2D)Resources.Load(filePath + "Blue_Coin/Blue_Coin_" + i);
      greenCoinImageSet[i] = (Texture2D)Resources.Load(filePath + "Green_Coin/Green_Coin_" + i);
      premiumCoinImageSet[i] = (Texture2D)Resources.Load(filePath + "PC_Coin/PC_Coin_" + i);
      bonusCoinImageSet[i] = (Texture2D)Resources.Load(filePath + "Bonus_Coin/Bonus_Coin_" + i);
    }

    temporaryCollectAmount = 0;
    temporaryPremiumSpawnCount = 0;
    temporaryBonusCoinSpawnCount = 0;
    temporaryBonusCollectAmount = 0;
    bonusCoinsSpentCount = 0;
  }

  public override void OnInitForSpawn()
  {
    base.OnInitForSpawn();
  }

  protected override void OnCollected()
  {
    base.OnCollected();

    temporaryCollectAmount++;
  }

  public static int getTempCollectAmount()
  {
    return temporaryCollectAmount;
  }

  public static int getTempPremiumSpawnCount()
  {
    return (temporaryPremiumSpawnCount);
  }

  public static int getTempBonusCoinSpawnCount()
  {
    return (temporaryBonusCoinSpawnCount);
  }

  public static void IncrementPremiumSpawnCount()
  {
    temporaryPremiumSpawnCount++;
  }

  public static void IncrementBonusCoinSpawnCount()
  {
    temporaryBonusCoinSpawnCount++;
  }

  public static void IncrementBonusCollectedAmount()
  {
    temporaryBonusCollectAmount++;
  }

  public static void IncrementBonusCoinsSpentCount()
  {
    bonusCoinsSpentCount++;
  }

  public static int GetUnspentBonusCoinsCount()
  {
    // Bonus coins collected minus bonus coins spent. For example, 3 collected and 1 spent gives 2.
    return temporaryBonusCollectAmount - bonusCoinsSpentCount;
  }

  public static void IncrementSoftValue(int value)
  {
    // Adds to the same counter that OnCollected raises by one, so soft value and plain coin counts
    // share one total.
    temporaryCollectAmount += value;
  }

  public static void ResetCollectAmount()
  {
    temporaryCollectAmount = 0;
    temporaryPremiumSpawnCount = 0;
    temporaryBonusCoinSpawnCount = 0;
    temporaryBonusCollectAmount = 0;
    bonusCoinsSpentCount = 0;
  }

  override public float GetSpawnSpan()
  {
    return 0.25f;
  }

  protected override void Tick()
  {
    base.Tick();

    AnimateCoins();
  }

  public static void MoveAnimationAhead()
  {
    // The frame steps every 1/12 s. The timer is zeroed rather than reduced, so any leftover time
    // is dropped. The gold set's length of 6 bounds the wrap, taking index 5 back to 0.
    timer += Time.deltaTime;

    if (timer >= 0.0833333333f)
    {
      timer = 0;

      animationIndex++;

      if (animationIndex > goldCoinImageSet.Length - 1)
      {
        animationIndex = 0;
      }
    }
  }
  
  protected virtual void AnimateCoins()
  {
    // Subclasses override this to pick another set while keeping the same shared index.
    renderer.material.SetTexture("_MainTex", goldCoinImageSet[animationIndex]);
  }
}
