/*
 * Makes an enemy bob up and down on a sine wave around a height fixed at spawn time. Each
 * destruction is counted in the session stats, and a fixed offset is returned for sequence
 * placement.
 */
using UnityEngine;
using ALRITRA.Engine;
using ALRITRA.Engine.Animation;

public class AirEnemy : BaseEnemy
{
  public float flyingHoverGround = 0.1f;
  public float flyingWaveAmplitude = 0.1f;
  public float flyingWaveFrequencyScale = 12;

  private float flyingTime;
  private float flyingBaseline;
	
  public override void OnSpawned()
  {
    base.OnSpawned();

    flyingTime = 0;
    // The baseline is captured once per spawn, so Tick sets y outright instead of adding to it.
    // With the defaults, y swings between baseline − 0.1 and baseline + 0.1, and one full wave
    // takes 2π/12 ≈ 0.52 s.
    flyingBaseline = transform.position.y + flyingHoverGround;
  }
  
  protected override void Tick()
  {
    base.Tick();

    flyingTime += Time.deltaTime;

    Vector3 newPosition = transform.position;
    newPosition.y = flyingBaseline + (Mathf.Sin(flyingTime * flyingWaveFrequencyScale) * flyingWaveAmplitude);
    transform.position = newPosition; 
  }

  public override void DestroyEnemy()
  {
    base.DestroyEnemy();

    SpawnManager.Instance.MainSessionStats.IncAirEnemiesDestroyedCount();
  }
	
  protected override Vector3 GetEnemySequenceOffset(Sequence sequence)
  {
    return (new Vector3(-0.5f, -0.3f, 0));
  }
}
