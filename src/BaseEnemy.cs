/*
 * Shared enemy behaviour. On spawn it hooks up an optional child PersistentAnimation and registers
 * itself with the animation's sequence. The sequence then asks GetEnemySequenceOffset for a
 * position offset, which is zero unless a subclass overrides it. Spawning also re-enables the
 * child collider. DestroyEnemy records the kill, spawns death particles, plays a random explosion
 * and deactivates. PlayerDiedByMyHand disables the collider until the next OnSpawned.
 */
using System;
using UnityEngine;
using ALRITRA.Engine.Animation;

/// <summary>
/// Base enemy class
/// </summary>
public class BaseEnemy : SpawnObject, Sequence.OffsetModifier
{
	public bool canBeKilled;
	
	protected PersistentAnimation persistentAnimation;
	
	Vector3 Sequence.OffsetModifier.GetSequenceOffset(Sequence sequence)
	{
		return GetEnemySequenceOffset(sequence);
	}
	public override void OnSpawned()
	{
		base.OnSpawned();
		
		persistentAnimation = GetComponentInChildren<PersistentAnimation>();
		if(persistentAnimation != null)
		{
			persistentAnimation.InitAnimation();
			persistentAnimation.ThisSequence.SetOffsetModifier(this);
		}
		// Undoes PlayerDiedByMyHand. A Collider must exist on this object or a child, because
		// GetComponentInChildren returns null otherwise.
		if(!GetComponentInChildren<Collider>().enabled)
		{
			GetComponentInChildren<Collider>().enabled = true;
		}
	}
	
	public virtual bool CanBeKilled
	{
		get { return canBeKilled; }
	}
	public virtual void DestroyEnemy()
	{
		SpawnManager.Instance.MainSessionStats.IncEnemiesDestroyedCount();
		
		SpawnEngine.Instance.MainParticleEngine.AddEnemyDeath(transform.position);
		
		// The integer overload of Range excludes the max, so this yields 0, 1 or 2, one for each
		// explosion sound.
		int randomChoice = UnityEngine.Random.Range(0, 3);
		if(randomChoice == 0)
		{
			ALRITRA.Engine.Audio.AudioManager.Instance.PlaySound(ALRITRA.Engine.Audio.AudioManager.SoundFiles.SFX_Explosion_1);
		}
		else if(randomChoice == 1)
		{
			ALRITRA.Engine.Audio.AudioManager.Instance.PlaySound(ALRITRA.Engine.Audio.AudioManager.SoundFiles.SFX_Explosion_2);
		}
		else
		{
			ALRITRA.Engine.Audio.AudioManager.Instance.PlaySound(ALRITRA.Engine.Audio.AudioManager.SoundFiles.SFX_Explosion_3);
		}
			
		Deactivate();
	}
	
	public virtual Collider GetCollider()
	{
		return GetComponentInChildren<Collider>();
	}
	public virtual void PlayerDiedByMyHand()
	{
	    GetCollider().enabled = false;
	}
	
	protected virtual Vector3 GetEnemySequenceOffset(Sequence sequence) { return Vector3.zero; }
}
