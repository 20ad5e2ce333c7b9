/*
 * Base for pooled objects that the spawn engine scrolls. Activate registers the object with
 * SpawnEngine once and shows it. After that, the engine calls TickByEngine every frame, which runs
 * the subclass Tick and moves the object left by the global speed times ParallaxScale unless Tick
 * turned scrolling off. Once the object passes the despawn viewport x, it deactivates and returns
 * to the pool.
 */
using UnityEngine;

[System.Serializable]
public class SpawnObject : ObjectPoolItem
{
	private bool _shouldScroll;
	private BoxCollider _thisCollider;
	private bool _addedToEngine;
	protected float spawnWidth;
	private float _parallaxScale = 1.0f;
	
	/// <summary>
	/// Clears the registration flag, so the next Activate adds the object to the engine again.
	/// </summary>
	public void ResetByEngine()
	{
		_shouldScroll = true;
		_addedToEngine = false;
		_parallaxScale = 1.0f;
	}
	
	public virtual void OnInitForSpawn()
	{
		transform.position = Vector3.zero;
	}
	
	public virtual void OnSpawned()
	{
	}
	
	public virtual void OnDespawned()
	{
		transform.position = new Vector3(-10f, -10f, -10f);
	}
	
	public virtual bool IsActive
	{
		get
		{
			// With no renderer on the root, visibility follows the first child's renderer, such as
			// the scenery quad.
			if(renderer == null)
			{
				return transform.GetChild(0).renderer.enabled;
			}
			return renderer.enabled;
		}
		set
		{
			if(renderer == null)
			{
				transform.GetChild(0).renderer.enabled = value;
			}
			else
			{
				renderer.enabled = value;
			}
		}
	}
	
	public float SpawnWidth
	{
		get
		{
			return this.spawnWidth;
		}
	}
	
	public float ParallaxScale
	{
		get
		{
			return _parallaxScale;
		}
		set
		{
			_parallaxScale = value;
		}
	}
	
	public void Activate()
	{
		if(!_addedToEngine)
		{
			SpawnEngine.Instance.AddSpawnObject(this);
			_addedToEngine = true;
		}
		IsActive = true;
		OnSpawned();
	}
	
	public void Deactivate()
	{
		IsActive = false;
		OnDespawned();
		ReleasePoolItem();
	}
	
	protected void SetShouldScroll(bool shouldScroll)
	{
		_shouldScroll = shouldScroll;
	}
	
	protected virtual void Tick(){}

	public virtual float GetSpawnSpan()
	{
		return 1f;
	}
	
	public virtual float GetSpawnOffset()
	{
		return 0.5f;
	}
	
	/// <summary>
	/// A viewport x of -1 is one full screen width past the left edge.
	/// </summary>
	public virtual float GetDespawnX()
	{
		return -1f;
	}
	
	public void TickByEngine(float globalMoveSpeed)
	{
		// Reset every frame, so a SetShouldScroll(false) call inside Tick only pauses scrolling
		// for that frame.
		_shouldScroll = true;
		Tick();
		if(_shouldScroll)
		{
			transform.Translate(new Vector3(-(globalMoveSpeed*Time.deltaTime*ParallaxScale), 0, 0));
		}
		if(transform.position.x < Camera.main.ViewportToWorldPoint(new Vector3(GetDespawnX(), 0, 0)).x)
		{
			transform.position = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, 1));
			Deactivate();
		}
	}
	
	/// <summary>
	/// Squared planar distance with z ignored, so callers compare it against squared radii and
	/// avoid a square root.
	/// </summary>
	public float GetDistanceSquaredToPlayer()
	{
		Vector3 playerPos = PlayerActions.Instance.GetPos();
		Vector3 thisPos = transform.position;
		float dx, dy;
		dx = playerPos.x - thisPos.x;
		dy = playerPos.y - thisPos.y;
		return (dx*dx + dy*dy);
	}
	
	public float GetDistanceSquaredToPlayerGather()
	{
		Vector3 playerPos = PlayerActions.Instance.GetGatherPos();
		Vector3 thisPos = transform.position;
		float dx, dy;
		dx = playerPos.x - thisPos.x;
		dy = playerPos.y - thisPos.y;
		return (dx*dx + dy*dy);
	}
}
