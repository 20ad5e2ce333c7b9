/*
 * Carries the index and active flag that the pool assigns. ReleasePoolItem looks up the pool on
 * its parent, so items must sit directly under the pool. Inactive items are ignored.
 */
using UnityEngine;

public class ObjectPoolItem : MonoBehaviour
{	
    private int poolItemIndex;
    public int PoolItemIndex { get { return poolItemIndex; } set { poolItemIndex = value; } }

    private bool activeInPool;
    public bool ActiveInPool { get { return activeInPool; } set { activeInPool = value; } }

	public void ReleasePoolItem()
    {
		if(ActiveInPool)
		{
			var pool = transform.parent.GetComponent<ObjectPool>();
			pool.ReleasePoolItem(this);
		}
    }
    
    public virtual void OnSpawnedFromPool(ObjectPool pool)
    {
      
    }
    
    public virtual void OnDespawnedFromPool(ObjectPool pool)
    {
      
    }
}
