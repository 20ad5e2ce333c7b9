/*
 * Turns off the object's collider on BreakApart, using the collider cached in Start.
 */
using UnityEngine;

public class BreakableObject : MonoBehaviour
{
  protected Collider thisCollider;

  private void Start()
  {
    thisCollider = GetComponent<Collider>();
  }

  public void BreakApart()
  {
    thisCollider.enabled = false;
  }
}
