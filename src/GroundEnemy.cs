/*
 * Plain enemy that adds a ground-enemy kill count on destruction and a (-0.5, -0.5) offset to its
 * animation sequence. Spawning is unchanged from the base.
 */
using UnityEngine;
using ALRITRA.Engine.Animation;

/// <summary>
/// Ground enemy standard class
/// </summary>
public class GroundEnemy : BaseEnemy
{
	// ----------------
	// Component override
	// ----------------
	
	public override void OnSpawned()
	{
		base.OnSpawned();
	}
	
	public override void DestroyEnemy()
	{
		base.DestroyEnemy();
		
		SpawnManager.Instance.MainSessionStats.IncGroundEnemiesDestroyedCount();
	}
	
	protected override Vector3 GetEnemySequenceOffset(Sequence sequence)
	{
		return new Vector3(-0.5f, -0.5f, 0f);
	}
}
