/*
 * Keeps a fixed set of child objects for reuse and tracks them as a stack of free child indices.
 * Start numbers each child and marks it free. Spawn pops an index and activates that child,
 * ReleasePoolItem pushes it back, and the active count is the stack size minus top. Before Start
 * runs, top is zero, so Spawn returns null.
 */
using UnityEngine;

public class ObjectPool : MonoBehaviour
{
  /// <summary>
  /// Entries below top are the indices of free children, and top is how many are free.
  /// </summary>
  private int[] available;
  private int top;
  
  public void Start()
  {
    available = new int[transform.childCount];
	for(var i = 0; i < available.Length; ++i)
      {
        var objt = transform.GetChild(i);
        var item = objt.GetComponent<ObjectPoolItem>();
        item.PoolItemIndex = i;
        item.ActiveInPool = false;
        
        available[i] = i;
      }
      
      top = available.Length;
  }
  
  public T Spawn<T>() where T : Component
  {
	if(top > 0)
	{
		var objt = transform.GetChild(available[--top]);
		var item = objt.GetComponent<ObjectPoolItem>();
		item.ActiveInPool = true;
		item.OnSpawnedFromPool(this);
		return item.GetComponent<T>();
	}
    
    return null;
  }
  
  public T Spawn<T>(Vector3 pos) where T : Component
  {
	if(top > 0)
	{
		var objt = transform.GetChild(available[--top]);
		var item = objt.GetComponent<ObjectPoolItem>();
		item.ActiveInPool = true;
		// The position is set before OnSpawnedFromPool, so the item's hook already sees where it
		// spawned.
		item.gameObject.transform.position = pos;
		item.OnSpawnedFromPool(this);
		return item.GetComponent<T>();
	}
    
    return null;
  }
  
  public void ReleasePoolItem(ObjectPoolItem item)
  {
	if(item.ActiveInPool)
	{
		// A full stack means every item is already free, so another push would overrun the array.
		if(top < available.Length)
        {
          item.OnDespawnedFromPool(this);
          item.ActiveInPool = false;
          available[top++] = item.PoolItemIndex;
        }
		else
		{
          Debug.LogError("Object pool stack is corrupt.");
        }
	}
  }
  
  public int GetActivePoolItemCount()
  {
    return available == null ? 0 : (available.Length - top);
  }
  
  public int GetAvailablePoolItemCount()
  {
    return top;
  }
  
  public void ResetPool()
  {
	if(available == null)
      return;
      
    for(var i = 0; i < available.Length; ++i)
      {
        var objt = transform.GetChild(i);
        var item = objt.GetComponent<ObjectPoolItem>();
        
        if(item.ActiveInPool)
          {
            item.OnDespawnedFromPool(this);
            item.ActiveInPool = false;
          }
        // The stack is rebuilt, since releases out of order can leave it holding an index twice.
        available[i] = i;
      }
      
      top = available.Length;
  }
}
