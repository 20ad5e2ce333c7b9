/*
 * Enemy that spins its first child in place. IsActive reads and sets that child's renderer,
 * spawning resets its rotation, and each tick turns it spinSpeed degrees about the forward axis.
 */
using UnityEngine;
using ALRITRA.Engine.Animation;

/// <summary>
/// Enemy type that only rotates in place
/// </summary>
public class SpinEnemy : BaseEnemy
{
	public float spinSpeed;
	
	public override bool IsActive
	{
		get { return transform.GetChild(0).renderer.enabled; }
		set { transform.GetChild(0).renderer.enabled = value; }
	}
	
	public override void OnSpawned()
	{
		persistentAnimation = transform.GetChild(0).GetComponent<PersistentAnimation>();
		base.OnSpawned();
		
		transform.GetChild(0).transform.rotation = Quaternion.identity;
	}
	
	protected override void Tick()
	{
		transform.GetChild(0).transform.Rotate(Vector3.forward, spinSpeed);
	}
}
