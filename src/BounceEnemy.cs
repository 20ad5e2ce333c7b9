/*
 * Hops in place. It waits 0.9 s idle, then jumps from the height it spawned at with an upward
 * speed of 2.7 under a gravity of 9.81. It returns to idle once it falls back to that height or
 * after 3 s in the air, whichever comes first.
 */
using UnityEngine;
using ALRITRA.Engine.Animation;

/// <summary>
/// Enemy that bounces up and down
/// </summary>
public class BounceEnemy : BaseEnemy
{
	public enum BounceState : byte
	{
		Idle,
		Jump,
	}
	
	public const float BOUNCE_STATE_IDLE_TIME = 0.9f;
	public const float BOUNCE_STATE_JUMP_TIME = 3f;
	
	public const float JUMP_SPEED_START_Y = 2.7f;
	public const float GRAVITY = 9.81f;
	
	private BounceState _bounceState;
	private float _bounceStateCounter;
	private float groundY;
	private float speedY;
		
	public override void OnSpawned()
	{
		base.OnSpawned();
		
		_bounceState = BounceState.Idle;
		_bounceStateCounter = BOUNCE_STATE_IDLE_TIME;
		// This is the baseline the hop lands back on. It is taken from the spawn position on every
		// spawn.
		groundY = transform.position.y;
	}
	
	protected override void Tick()
	{
		switch(_bounceState)
		{
		case BounceState.Idle:	CalcBounceStateIdle();	break;
		case BounceState.Jump:	CalcBounceStateJump();	break;
		}
	}
	public override void DestroyEnemy()
	{
		base.DestroyEnemy();
		
		SpawnManager.Instance.MainSessionStats.IncBounceEnemiesDestroyedCount();
	}
	
	protected override Vector3 GetEnemySequenceOffset(Sequence sequence)
	{
		return new Vector3(-0.48f, -0.41f, 0f);
	}
	private void GotoBounceStateIdle()
	{
		_bounceState = BounceState.Idle;
		_bounceStateCounter = BOUNCE_STATE_IDLE_TIME;
	}
	private void GotoBounceStateJump()
	{
		_bounceState = BounceState.Jump;
		_bounceStateCounter = BOUNCE_STATE_JUMP_TIME;
		
		speedY = JUMP_SPEED_START_Y;
	}
	private void CalcBounceStateIdle()
	{
		_bounceStateCounter -= Time.deltaTime;
		// The counter must drop below zero, so the idle wait can run up to one frame past 0.9 s.
		if(_bounceStateCounter < 0) GotoBounceStateJump();
	}
	private void CalcBounceStateJump()
	{
		_bounceStateCounter -= Time.deltaTime;
		if(_bounceStateCounter < 0) GotoBounceStateIdle();
		else
		{
			speedY -= GRAVITY * Time.deltaTime;
			transform.Translate(0, speedY * Time.deltaTime, 0);
			
			// With these constants a hop peaks after about 0.28 s (2.7 / 9.81) at roughly 0.37
			// units and lands after about 0.55 s. This check therefore normally ends the jump long
			// before the 3 s counter does.
			if(transform.position.y <= groundY) GotoBounceStateIdle();
		}
	}
}
