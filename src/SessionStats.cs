using UnityEngine;

/// <summary>
/// Aggregates game stats for the current game session only.
/// </summary>
public class SessionStats : MonoBehaviour
{
    
    /// <summary>
    /// How many times have we double-jumped while standing on the ground.
    /// </summary>
    private int standingGroundJumpCount;
    /// <summary>
    /// Counters are plain ints incremented with no bound. Callers decide which increments apply to
    /// each event.
    /// </summary>
    public int StandingGroundJumpCount { get { return standingGroundJumpCount; } }

    /// <summary>
    /// How many times have we double-jumped while mid-air (during the arc of the first jump).
    /// </summary>
    private int midAirJumpCount;
    public int MidAirJumpCount { get { return midAirJumpCount; } }

    /// <summary>
    /// How many times have we bopped an enemy from above whilst in the air.
    /// </summary>
    private int bopJumpCount;
    /// <summary>
    /// The bop total is kept separately from the super-speed and standard-speed counts. Callers
    /// must increment both the total and the matching speed count.
    /// </summary>
    public int BopJumpCount { get { return bopJumpCount; } }

    /// <summary>
    /// How many times have we bopped an enemy from above whilst in the air at super speed (UFO flight powerup).
    /// </summary>
    private int superSpeedBopJumpCount;
    /// <summary>
    /// This property is named SuperSpeedJumpCount, but it returns the super-speed bop counter.
    /// </summary>
    public int SuperSpeedJumpCount { get { return superSpeedBopJumpCount; } }

    /// <summary>
    /// How many times have we bopped an enemy from above whilst in the air at standard speed.
    /// </summary>
    private int standardSpeedBopJumpCount;
    /// <summary>
    /// This property is named StandardSpeedJumpCount, but it returns the standard-speed bop
    /// counter.
    /// </summary>
    public int StandardSpeedJumpCount { get { return standardSpeedBopJumpCount; } }

    /// <summary>
    /// How many times have we destroyed an enemy target.
    /// </summary>
    private int enemiesDestroyedCount;
    /// <summary>
    /// The total is kept apart from the per-type enemy counters. Nothing here keeps it equal to
    /// their sum.
    /// </summary>
    public int EnemiesDestroyedCount { get { return enemiesDestroyedCount; } }

    /// <summary>
    /// How many times have we destroyed a ground enemy target.
    /// </summary>
    private int groundEnemiesDestroyedCount;
    public int GroundEnemiesDestroyedCount { get { return groundEnemiesDestroyedCount; } }

    /// <summary>
    /// How many times have we destroyed a bounce enemy target.
    /// </summary>
    private int bounceEnemiesDestroyedCount;
    public int BounceEnemiesDestroyedCount { get { return bounceEnemiesDestroyedCount; } }

    /// <summary>
    /// How many times have we destroyed an air enemy target.
    /// </summary>
    private int airEnemiesDestroyedCount;
    public int AirEnemiesDestroyedCount { get { return airEnemiesDestroyedCount; } }

    /// <summary>
    /// How many times have we destroyed a dart enemy target.
    /// </summary>
    private int dartEnemiesDestroyedCount;
    public int DartEnemiesDestroyedCount { get { return dartEnemiesDestroyedCount; } }

    /// <summary>
    /// How many times have we collected a crush powerup.
    /// </summary>
    private int crushPowerupCollectedCount;
    public int CrushPowerupCollectedCount { get { return crushPowerupCollectedCount; } }

    /// <summary>
    /// How many times have we collected a flight powerup.
    /// </summary>
    private int flightPowerupCollectedCount;
    public int FlightPowerupCollectedCount { get { return flightPowerupCollectedCount; } }

    /// <summary>
    /// How many times have we collected a magnet powerup.
    /// </summary>
    private int magnetPowerupCollectedCount;
    public int MagnetPowerupCollectedCount { get { return magnetPowerupCollectedCount; } }

    /// <summary>
    /// How many times have we destroyed a ramp.
    /// </summary>
    private int rampsDestroyedCount;
    /// <summary>
    /// The ramp total is also separate from the level 1 to 3 counters. Each must be incremented on
    /// its own.
    /// </summary>
    public int RampsDestroyedCount { get { return rampsDestroyedCount; } }

    /// <summary>
    /// How many times have we destroyed a level 1 ramp.
    /// </summary>
    private int rampsLevel1DestroyedCount;
    public int RampsLevel1DestroyedCount { get { return rampsLevel1DestroyedCount; } }

    /// <summary>
    /// How many times have we destroyed a level 2 ramp.
    /// </summary>
    private int rampsLevel2DestroyedCount;
    public int RampsLevel2DestroyedCount { get { return rampsLevel2DestroyedCount; } }

    /// <summary>
    /// How many times have we destroyed a level 3 ramp.
    /// </summary>
    private int rampsLevel3DestroyedCount;
    public int RampsLevel3DestroyedCount { get { return rampsLevel3DestroyedCount; } }

    /// <summary>
    /// How many pylons have we destroyed.
    /// </summary>
    private int pylonsDestroyedCount;
    public int PylonsDestroyedCount { get { return pylonsDestroyedCount; } }
    
    /// <summary>
    /// Reset all stats in object back to 0.
    /// </summary>
    public void ResetStats()
    {
        standingGroundJumpCount = 0;
        midAirJumpCount = 0;
        bopJumpCount = 0;
        superSpeedBopJumpCount = 0;
        standardSpeedBopJumpCount = 0;
        enemiesDestroyedCount = 0;
        groundEnemiesDestroyedCount = 0;
        bounceEnemiesDestroyedCount = 0;
        airEnemiesDestroyedCount = 0;
        dartEnemiesDestroyedCount = 0;
        crushPowerupCollectedCount = 0;
        flightPowerupCollectedCount = 0;
        magnetPowerupCollectedCount = 0;
        rampsDestroyedCount = 0;
        rampsLevel1DestroyedCount = 0;
        rampsLevel2DestroyedCount = 0;
        rampsLevel3DestroyedCount = 0;
        pylonsDestroyedCount = 0;
    }

    /// <summary>
    /// Increment the standing ground jump count.
    /// </summary>
    public void IncStandingGroundJumpCount()
    {
        standingGroundJumpCount += 1;
    }

    /// <summary>
    /// Increment the mid-air jump count.
    /// </summary>
    public void IncMidAirJumpCount()
    {
        midAirJumpCount += 1;
    }

    /// <summary>
    /// Increment the bop jump count.
    /// </summary>
    public void IncBopJumpCount()
    {
        bopJumpCount += 1;
    }

    /// <summary>
    /// Increment the super-speed bop jump count.
    /// </summary>
    public void IncSuperSpeedBopJumpCount()
    {
        superSpeedBopJumpCount += 1;
    }

    /// <summary>
    /// Increment the standard speed bop jump count.
    /// </summary>
    public void IncStandardSpeedBopJumpCount()
    {
        standardSpeedBopJumpCount += 1;
    }

    /// <summary>
    /// Increment the total count of enemies destroyed.
    /// </summary>
    public void IncEnemiesDestroyedCount()
    {
        enemiesDestroyedCount += 1;
    }

    /// <summary>
    /// Increment the ground count of enemies destroyed.
    /// </summary>
    public void IncGroundEnemiesDestroyedCount()
    {
        groundEnemiesDestroyedCount += 1;
    }

    /// <summary>
    /// Increment the bounce count of enemies destroyed.
    /// </summary>
    public void IncBounceEnemiesDestroyedCount()
    {
        bounceEnemiesDestroyedCount += 1;
    }

    /// <summary>
    /// Increment the air count of enemies destroyed.
    /// </summary>
    public void IncAirEnemiesDestroyedCount()
    {
        airEnemiesDestroyedCount += 1;
    }

    /// <summary>
    /// Increment the dart count of enemies destroyed.
    /// </summary>
    public void IncDartEnemiesDestroyedCount()
    {
        dartEnemiesDestroyedCount += 1;
    }

    /// <summary>
    /// Increment the count of crush powerups collected.
    /// </summary>
    public void IncCrushPowerupCollectedCount()
    {
        crushPowerupCollectedCount += 1;
    }

    /// <summary>
    /// Increment the count of flight powerups collected.
    /// </summary>
    public void IncFlightPowerupCollectedCount()
    {
        flightPowerupCollectedCount += 1;
    }

    /// <summary>
    /// Increment the count of magnet powerups collected.
    /// </summary>
    public void IncMagnetPowerupCollectedCount()
    {
        magnetPowerupCollectedCount += 1;
    }

    /// <summary>
    /// Increment the count of ramps destroyed.
    /// </summary>
    public void IncRampsDestroyedCount()
    {
        rampsDestroyedCount += 1;
    }

    /// <summary>
    /// Increment the count of level 1 ramps destroyed.
    /// </summary>
    public void IncRampsLevel1DestroyedCount()
    {
        rampsLevel1DestroyedCount += 1;
    }

    /// <summary>
    /// Increment the count of level 2 ramps destroyed.
    /// </summary>
    public void IncRampsLevel2DestroyedCount()
    {
        rampsLevel2DestroyedCount += 1;
    }

    /// <summary>
    /// Increment the count of level 3 ramps destroyed.
    /// </summary>
    public void IncRampsLevel3DestroyedCount()
    {
        rampsLevel3DestroyedCount += 1;
    }

    /// <summary>
    /// Increment the count of pylons destroyed.
    /// </summary>
    public void IncPylonsDestroyedCount()
    {
        pylonsDestroyedCount += 1;
    }

    /// <summary>
    /// Logs the current session stats to the console.
    /// </summary>
    public void DebugLog()
    {
        Debug.Log("---------- Session Stats Log ----------");

        Debug.Log("Standing Ground Jump Count = " + standingGroundJumpCount);
        Debug.Log("Mid-Air Jump Count = " + midAirJumpCount);

        Debug.Log("Bop Jump Count = " + bopJumpCount);
        Debug.Log("Super Speed Bop Jump Count = " + superSpeedBopJumpCount);
        Debug.Log("Standard Speed Bop Jump Count = " + standardSpeedBopJumpCount);

        Debug.Log("Enemies Destroyed = " + enemiesDestroyedCount);
        Debug.Log("Ground Enemies Destroyed = " + groundEnemiesDestroyedCount);
        Debug.Log("Bounce Enemies Destroyed = " + bounceEnemiesDestroyedCount);
        Debug.Log("Air Enemies Destroyed = " + airEnemiesDestroyedCount);
        Debug.Log("Dart Enemies Destroyed = " + dartEnemiesDestroyedCount);

        Debug.Log("Crush Powerup Collected Count = " + crushPowerupCollectedCount);
        Debug.Log("Flight Powerup Collected Count = " + flightPowerupCollectedCount);
        Debug.Log("Magnet Powerup Collected Count = " + magnetPowerupCollectedCount);

        Debug.Log("Ramps Destroyed = " + rampsDestroyedCount);
        Debug.Log("Level 1 Ramps Destroyed = " + rampsLevel1DestroyedCount);
        Debug.Log("Level 2 Ramps Destroyed = " + rampsLevel2DestroyedCount);
        Debug.Log("Level 3 Ramps Destroyed = " + rampsLevel3DestroyedCount);

        Debug.Log("Pylons Destroyed = " + pylonsDestroyedCount);

        Debug.Log("---------- End Session Stats Log ----------");
    }
}
