/*
 * Coin that drifts sideways while bobbing on a sine wave around the height it spawned at. On
 * collection it also passes 4 to IncrementSoftValue, on top of the base coin's handling.
 */
using System;
using UnityEngine;

/// <summary>
/// Coin that flies up a bit as it scrolls by
/// </summary>
[System.Serializable]
public class FlyingCoin : Coin
{
	public const float GLOBAL_SPEED_SCALE = 0.5f;
	
	private float flyingOffset = 0;
	public float flyingSpeed = 0.2f;
	
	public float flyingWaveAmplitude = 0.5f;
	public float flyingWaveFrequencyScale = 7f;
	private float flyingBaseline = 0;
	
	// ----------------
	// Component override
	// ----------------
	
	public override void OnSpawned()
	{
		base.OnSpawned();
		
		flyingOffset = 0;
		
		flyingBaseline = transform.position.y;
	}
	protected override void OnCollected()
	{
		base.OnCollected();
		
		Coin.IncrementSoftValue(4);
	}
	protected override void Tick()
	{
		base.Tick();
		
		float delta = flyingSpeed * Time.deltaTime;
		flyingOffset += delta;
		
		// The sideways step adds half the global scroll speed to the coin's own speed. The wave
		// phase advances only by flyingSpeed.
		delta += SpawnEngine.Instance.GlobalScrollSpeed * GLOBAL_SPEED_SCALE * Time.deltaTime;
		
		transform.Translate(delta, 0, 0);
		
		Vector3 pos = transform.position;
		// With the defaults the phase grows 0.2 per second. One full wave of ±0.5 therefore takes
		// 2π / (0.2 × 7) ≈ 4.5 s.
		pos.y = flyingBaseline + Mathf.Sin(flyingOffset * flyingWaveFrequencyScale) * flyingWaveAmplitude;
		transform.position = pos;
	}
	protected override void AnimateCoins()
	{
		renderer.material.SetTexture("_MainTex", blueCoinImageSet[Coin.animationIndex]);
	}
}
