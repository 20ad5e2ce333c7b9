/*
 * Eases the main orthographic camera's size toward a target size. The target starts at ZOOM_IN and
 * is raised while the player is above the world height 80% up the viewport at start. On each fixed
 * step while the game runs, the size moves at a speed proportional to the gap, with a minimum
 * speed. It is clamped at the target so it never overshoots.
 */
using UnityEngine;

public class CameraZoom : MonoBehaviour
{
  public float HIGH_BOUNDS = 3.0f;
  public float LOW_BOUNDS = 2.0f;

  public float ZOOM_IN = 1.3f;
  public float ZOOM_OUT = 1.6f;

  private float playerHeight;
  private float widthValue;
  private float heightValue;

  private float desiredSize = 0.0f;
  public float ADJUST_SIZE_SPEED_SCALE = 4.0f;
  public float ADJUST_SIZE_SPEED_MIN = 0.2f;
  public float ADJUST_SIZE_SPEED_SCALE_INWARD = 4.0f;
  public float ADJUST_SIZE_SPEED_MIN_INWARD = 0.2f;

  //*** BEHAVIOURS ***//

  void Start()
  {
    widthValue = Camera.main.ViewportToWorldPoint(new Vector3(-0.12f, 0, 0)).x;
    heightValue = Camera.main.ViewportToWorldPoint(new Vector3(0, 0.8f, 0)).y;

    desiredSize = ZOOM_IN;
  }

  public void PassPlayerHeight(float pHeight)
  {
    playerHeight = pHeight;
  }

  void FixedUpdate()
  {
    if (!SpawnManager.Instance.GameStopped)
    {
      if (PlayerActions.Instance.GetPos().y > heightValue)
      {
        // The target grows by the player's height above that line. For example, a player 0.5 above
        // it gives 1.3 + 0.5 = 1.8.
        desiredSize = ZOOM_IN - (heightValue - PlayerActions.Instance.GetPos().y);
      }

      AdjustSize();
    }
  }

  private void AdjustSize()
  {
    float currentSize = Camera.main.orthographicSize;

    if (currentSize != desiredSize)
    {		
      float deltaSize = desiredSize - currentSize;
      // The speed is gap × scale, so a gap of 0.5 gives 0.5 × 4 = 2 units/s. The minimum stops
      // small gaps from crawling. The clamps below land exactly on the target, which ends the
      // adjustment.
      float scaleSize = deltaSize < 0 ? deltaSize * ADJUST_SIZE_SPEED_SCALE_INWARD : deltaSize * ADJUST_SIZE_SPEED_SCALE;

      if (deltaSize < 0)
      {
        if (scaleSize > -ADJUST_SIZE_SPEED_MIN_INWARD)
        {
          scaleSize = -ADJUST_SIZE_SPEED_MIN_INWARD;
        }

        currentSize += scaleSize * Time.deltaTime;

        if (currentSize < desiredSize) 
        {
          currentSize = desiredSize;
        }
      }
      else if (deltaSize > 0)
      {
        if (scaleSize < ADJUST_SIZE_SPEED_MIN)
        {
          scaleSize = ADJUST_SIZE_SPEED_MIN;
        }

        currentSize += scaleSize * Time.deltaTime;

        if (currentSize > desiredSize) 
        {
          currentSize = desiredSize;
        }
      }

      Camera.main.orthographicSize = currentSize;
    }
  }
}
