/*
 * Moves a collectable toward the player and collects it. Each Tick measures the squared distance
 * to the player's gather point. Within COLLECT_RADIUS the item is collected. Otherwise a
 * magnetized player within ATTRACT_RADIUS starts pulling it in, and once the pull begins it
 * continues whatever the distance or magnet state. OnSpawned clears both flags so a reused object
 * starts fresh.
 */
using UnityEngine;
using ALRITRA.Engine.Audio;

[System.Serializable]
public class Pickup : SpawnObject {

	public const float ATTRACT_RADIUS = 1.3f;
	public const float COLLECT_RADIUS = 0.7f;
	public const float ATTRACT_SPEED_MIN = 0.55f;
	public const float ATTRACT_SPEED_MAX = 3.5f;
	public const float ATTRACT_RADIUS_SQUARED = ATTRACT_RADIUS * ATTRACT_RADIUS;
	public const float COLLECT_RADIUS_SQUARED = COLLECT_RADIUS * COLLECT_RADIUS;

	bool _collected = false;
	public bool IsCollected {
		get { return _collected; }
	}

	public bool magnetAttractive;
	bool _magnetBegan = false;
	
	public override void OnSpawned() {
		base.OnSpawned();
		_collected = false;
		_magnetBegan = false;
	}

	protected override void Tick() {

		float distSquared = GetDistanceSquaredToPlayerGather();

		if (distSquared < COLLECT_RADIUS_SQUARED && !PlayerActions.Instance.isUsingTriggerCollision) {
			Collect();
		}
		else if ( _magnetBegan || magnetAttractive && PlayerActions.Instance.CanMagnetize && distSquared < ATTRACT_RADIUS_SQUARED ) {
			Vector3 move = PlayerActions.Instance.GetGatherPos() - transform.position;
			move.Normalize();
			float dist = Mathf.Sqrt(distSquared);
			// Speed rises from ATTRACT_SPEED_MIN at the radius edge to ATTRACT_SPEED_MAX at the
			// player, plus the scroll speed. At distance 0.65 the ratio is 0.5, giving 2.025 plus
			// scroll.
			float speedRatio = (ATTRACT_RADIUS - dist) / ATTRACT_RADIUS;
			speedRatio = Mathf.Clamp(speedRatio, 0, 1);
			float speedMove = speedRatio * (ATTRACT_SPEED_MAX - ATTRACT_SPEED_MIN) + ATTRACT_SPEED_MIN + SpawnEngine.Instance.GlobalScrollSpeed;

			transform.position += move * speedMove * Time.deltaTime;

			SetShouldScroll(false);
			_magnetBegan = true;
		}
	}

	protected virtual void OnCollected() {
		AddCollectionEffect();
	}

	protected virtual void AddCollectionEffect() {
		Vector3 particleOffset = transform.position + new Vector3(0, 0, -1);
		SpawnEngine.Instance.MainParticleEngine.AddCoinGlitter(particleOffset);

		AudioManager.Instance.PlaySound(AudioManager.SoundFiles.SFX_Collect);
	}

	public void Collect() {
		_collected = true;
		OnCollected();
		Deactivate();
	}
}
