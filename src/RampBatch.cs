/*
 * Spawns a ramp formation just ahead of a source platform. A weighted random pick from a fixed
 * table, or a formation chosen by the caller, is dispatched to one of three builders. Each builder
 * places ramps, coins and a powerup at offsets from the source's position through the SpawnEngine
 * singleton, then returns a span that the caller can treat as the gap before its next spawn.
 * RampBatch is a lazily created singleton with no per-instance state.
 */
using UnityEngine;

public class RampBatch 
{
    /// <summary>
    /// Horizontal gap between successive ramps, and between successive post-ramp coin or pickup
    /// slots.
    /// </summary>
    public const float RAMP_ATTACK_SPACING = 0.8f;
    public const float FIXED_RAMP_SPAWN_SPAN_INTRO = 0.5f;
    public const float FIXED_RAMP_SPAWN_SPAN_SPACING = 0.5f;
    public const float POST_RAMP_PICKUP_OFFSET_X = 0.65f;
    public const float POST_RAMP_PICKUP_OFFSET_Y = 0.25f;

    public enum RampFormationType {
        None,
        Attack1Top,
        Attack2,
        Attack3
    }

    public struct RampFormation {
        public RampFormationType thisType;
        public float cooldownToNextSpawn;
    }
    protected static RampBatch instance;
    public static RampBatch Instance {
        get {
            if (instance == null) {
                instance = new RampBatch();
            }
            return instance;
         }
    }
    
    protected RampBatch() {
    }

    /// <summary>
    /// Repeated entries act as weights: Attack1Top comes up 4 in 9 times, Attack2 3 in 9 and
    /// Attack3 2 in 9. None is never picked.
    /// </summary>
    private static RampFormationType[] formationList = new RampFormationType[] {
        RampFormationType.Attack1Top,
        RampFormationType.Attack1Top,
        RampFormationType.Attack1Top,
        RampFormationType.Attack1Top,
        RampFormationType.Attack2,
        RampFormationType.Attack2,
        RampFormationType.Attack2,
        RampFormationType.Attack3,
        RampFormationType.Attack3,
    };

    public void InitRampBatch() {
    }
    
    public float SpawnRandomRampFormation(Platform source) 
    {
        // The integer overload of Random.Range excludes its upper bound, so index runs from 0 to
        // 8.
        int index = Random.Range(0, formationList.Length);
        RampFormationType formation = formationList[index];
        return SpawnFormation(formation, source);    
    }

    public float SpawnFormation(RampFormationType formationType, Platform source) {
        switch(formationType){
            case RampFormationType.Attack1Top:
                return SpawnRampAttack1Top(source);
            case RampFormationType.Attack2:
                return SpawnRampAttack2(source);
            case RampFormationType.Attack3:
                return SpawnRampAttack3(source);
            // None, or any unhandled type, spawns nothing and returns a zero span.
            default:
                return 0f;
        }       
    }

    // spawns a line of coins and a pickup that goes over the potential jump top
    private float SpawnRampAttack1Top(Platform source) {
        // spawn jump
        SpawnEngine sp = SpawnEngine.Instance;
        Vector3 rampSpawnPos = source.transform.position;
        rampSpawnPos.z = 0f;
        // The new platform is placed at the far end of the source, along the source's ramp angle.
        // For example, at 30 degrees with a span of 2 it sits 1.73 further right and 1.0 higher.
        float rampAngle = GetRampAngle(source);
        float rampAngleRads = rampAngle * Mathf.PI / 180f;
        float dist = source.GetPlatformSpan();
        rampSpawnPos.x += dist * Mathf.Cos(rampAngleRads);
        rampSpawnPos.y += dist * Mathf.Sin(rampAngleRads);
        // The coin line starts at slot 0, offset (0.65, 0.25) from the source rather than from the
        // new platform.
        Vector3 postRampPos = GetPostRampPickupPos(source, 0);
        float platformSpawnSpan = 0f;
        Platform platformSpawned = SpawnEngine.Instance.SpawnPlatform(rampSpawnPos);
        if (platformSpawned != null) {
            platformSpawnSpan = platformSpawned.GetSpawnSpan();
            Vector3 pickupTo = postRampPos + new Vector3(platformSpawnSpan, 0f, 0f);
            // Coins are laid until they cover the new platform's spawn span, stopping early if a
            // coin fails to spawn. The powerup then lands where the coins ended, or at slot 0 if
            // no platform spawned.
            while (postRampPos.x < pickupTo.x) {
                Coin coinSpawned = sp.SpawnCoin(postRampPos);
                if (coinSpawned == null) {
                    break;
                }
                postRampPos.x += coinSpawned.GetSpawnSpan();
            }
        }
        sp.SpawnRandomPowerupPickup(postRampPos);
        
        // This is 0.5 + 0.5 × 1 = 1.0, plus the spawned platform's span.
        return GetSpawnSpanForRamps(1) + platformSpawnSpan;
    }

    private float SpawnRampAttack2(Platform source) {
        // spawn jump
        SpawnRamp(source, new Vector3(RAMP_ATTACK_SPACING, 0f, 0f));
        SpawnPostRampCoin(source, 0);
        SpawnPostRampPickup(source, 1);
        return GetSpawnSpanForRamps(2);
    }
    
    private float SpawnRampAttack3(Platform source) {
        // spawn jump
        SpawnRamp(source, new Vector3(RAMP_ATTACK_SPACING, 0f, 0f));
        // The two ramps sit at x+0.8 and x+1.6 from the source.
        SpawnRamp(source, new Vector3(RAMP_ATTACK_SPACING * 2f, 0f, 0f));
        SpawnPostRampCoin(source, 0);
        SpawnPostRampCoin(source, 1);
        // Slots 0, 1 and 2 sit at x+0.65, x+1.45 and x+2.25, each 0.25 above the source.
        SpawnPostRampPickup(source, 2);
        return GetSpawnSpanForRamps(3);
    }

    private void SpawnRamp(Platform source, Vector3 offset) {
        Vector3 rampSpawnPos = source.transform.position + offset;
        rampSpawnPos.z = 0f;
        float rampAngle = GetRampAngle(source);
        // The static flag is cleared only around this one spawn and set back afterwards, so later
        // platform spawns still get extensions.
        Platform.ShouldSpawnExtensions = false;
        Platform r = SpawnEngine.Instance.SpawnPlatform(rampSpawnPos);
        Platform.ShouldSpawnExtensions = true;
        if (r != null) {
            // some of the ramp batch pieces are different to real ramps. the height and speed are fixed and attributed by the batch 
            r.InitRamp(1.0f / 3.0f, FIXED_RAMP_SPAWN_SPAN_SPACING, 1.0f / 3.0f, rampAngle);
        }
    }
    
    private Vector3 GetPostRampPickupPos(Platform source, int spacing) {
        Vector3 rampSpawnPos = source.transform.position;
        rampSpawnPos.z = 0f;
        Vector3 powerupPos = rampSpawnPos + new Vector3(RAMP_ATTACK_SPACING * spacing + POST_RAMP_PICKUP_OFFSET_X, POST_RAMP_PICKUP_OFFSET_Y, 0f);
        return powerupPos;
    }

    private void SpawnPostRampCoin(Platform source, int spacing) {
        Vector3 powerupPos = GetPostRampPickupPos(source, spacing);
        SpawnEngine.Instance.SpawnCoin(powerupPos);
    }

    private void SpawnPostRampPickup(Platform source, int spacing) {
        Vector3 powerupPos = GetPostRampPickupPos(source, spacing);
        SpawnEngine.Instance.SpawnRandomPowerupPickup(powerupPos);
    }
    
    private float GetSpawnSpanForRamps(int count) {
        // For example, a count of 2 gives 1.5 and a count of 3 gives 2.0.
        return FIXED_RAMP_SPAWN_SPAN_INTRO + FIXED_RAMP_SPAWN_SPAN_SPACING * count;
    }
    
    private float GetRampAngle(Platform ramp) {
        return ramp.GetRampAngle();
    }
}
