/*
 * Counts distance in steps of 10, timed by elapsed time scaled by the global scroll speed, and
 * keeps a countdown to the next background transition. Each tracked character is stored with the
 * total distance at the moment tracking began. The ticker reports differences between consecutive
 * entries. PegPressed selects an entry and recolours the peg flags to mark it.
 */
using UnityEngine;
using System.Collections.Generic;
using ALRITRA.Engine;
using ALRITRA.Engine.Player;

public class DistanceTracker : MonoBehaviour
{
  public const float PEG_OFFSET_Y = 0.08f;
  public const float PEG_OFFSET_Z = -0.10f;

  public const float PORTRAIT_SOURCE_SCALE = 1.25f;
  public const float PORTRAIT_SCALE_LOW = 0.3f;
  public const float PORTRAIT_SCALE_HIGH = 1f;

  private int totalDistance;
  /// <summary>
  /// Reset in TrackNewCharacter, while totalDistance keeps growing across characters until
  /// ResetDistances.
  /// </summary>
  private int individualDistance;

  /// <summary>
  /// Counts down by 10 per step and stops at 0. DidTransition and ResetDistances reload it from the
  /// background handler.
  /// </summary>
  private int transitionDistance;
	
  private float distanceIncreaseTimer;

  private Transform distancePegList;
  private Transform distanceTickerBG;

  private struct Distance
  {
    /// <summary>
    /// The distance field holds a running total, not a single character's own run.
    /// </summary>
    public CharacterStats.CharacterIDs charID;
    public int distance;
  }

  private List<Distance> characterDistances;
  private List<Vector3> usedDistancePegs;
  private int currentDistancePegIndex;
  private bool moreThanOneRunner;
  private Material flagMaterial;
  private Material flagMaterialSelected;

  public bool MoreThanOneRunner
  {
    get
    {
      return (characterDistances.Count > 1);
    }
  }

  private void InitTicker()
  {
    // The materials load only once. Later calls keep the cached materials and lists, and only
    // reset the selected peg to 0.
    if (flagMaterial == null)
    {
      flagMaterial = (Material)Resources.Load("Textures/UI/Results/Materials/Character_Results_Flag");
    }

    if (flagMaterialSelected == null)
    {
      flagMaterialSelected = (Material)Resources.Load("Textures/UI/Results/Materials/Character_Results_Flag_Selected");
    }

    if (characterDistances == null)
    {
      characterDistances = new List<Distance>();
      usedDistancePegs = new List<Vector3>();
    }

    currentDistancePegIndex = 0;
  }

  private void AddCharacterDistance()
  {
    Distance newDistance;

    newDistance = new Distance();
    newDistance.charID = PlayerManager.Instance.SelectedCharacter;
    newDistance.distance = totalDistance;

    characterDistances.Add(newDistance);
  }

  public void TrackNewCharacter()
  {
    InitTicker();
    AddCharacterDistance();
    individualDistance = 0;
  }
  
  private void IncreaseDistance()
  {
    // Each step adds 10 to both totals and takes 10 off the transition countdown. The countdown is
    // clamped, so 5 remaining becomes 0, not −5.
    totalDistance += 10;
    individualDistance += 10;

    transitionDistance -= 10;
    if (transitionDistance < 0)
    {
      transitionDistance = 0;
    }
  }		

  public int TotalDistance
  {
    get { return totalDistance; }
  }

  public int TransitionDistance
  {
    get { return transitionDistance; }
  }
	
  public void CalculateDistancesForTicker()
  {
  }
  
  public void ResetTracker()
  {
    // A new session starts its characters' distances afresh.
    if (characterDistances != null)
    {
      characterDistances.Clear();
    }
    // Only the entries and the selection are cleared here. The distance totals are left for
    // ResetDistances.
    currentDistancePegIndex = 0;
  }

  public int GetCurrentTickerDistance()
  {
    return (GetCharacterTickerDistance(currentDistancePegIndex));
  }

  public int GetCharacterTickerDistance(int index)
  {
    if (characterDistances == null || characterDistances.Count == 0)
    {
      return (0);
    }

    // Index 0 and any out-of-range index return entry 0 unchanged. Any other index returns the gap
    // between consecutive entries, so entries 5000 and 6000 give 1000 at index 1.
    if (index <= 0 || index >= characterDistances.Count)
    {
      return (characterDistances[0].distance);
    }

    return (characterDistances[index].distance - characterDistances[index - 1].distance);
  }

  private void UpdatePegColor()
  {
    for (int i = 0; i < distancePegList.transform.childCount; i++)
    {
      Transform peg = distancePegList.GetChild(i);

      // The selected index gets the selected flag material and every other peg the plain one.
      if (i == currentDistancePegIndex)
      {
        peg.renderer.material = flagMaterialSelected;
      }
      else
      {
        peg.renderer.material = flagMaterial;
      }
    }
  }

  void FixedUpdate()
  {
    if (!SpawnManager.Instance.GameStopped && !SpawnEngine.Instance.TutorialShowing)
    {
      // A scroll speed of 2 fills the timer in 0.5 s, which gives 20 distance per second. At most
      // one step happens per fixed update. Subtracting 1 keeps any surplus, so a large gain is
      // caught up over later updates.
      distanceIncreaseTimer += Time.deltaTime * SpawnEngine.Instance.GlobalScrollSpeed;
	    if (distanceIncreaseTimer >= 1f)
		  {
        IncreaseDistance();
        distanceIncreaseTimer -= 1f;
      }
	  }
  }

  public void DidTransition(){
    // ok the background is saying it is going to transition, so let's update our distance.
    SetNewTransitionDistance();
  }

  public void ResetDistances(){
    // Zeroing first and then reloading means the transition countdown ends at the handler's value,
    // not 0.
    individualDistance = transitionDistance = totalDistance = 0;
    SetNewTransitionDistance();
  }

  public void SetNewTransitionDistance(){
    transitionDistance = SpawnManager.Instance.GetBackgroundHandler().DistanceForTransition;
  }

  public void PegPressed(int index)
  {
    if (characterDistances == null || characterDistances.Count == 0)
    {
      return;
    }

    // Out-of-range indexes are ignored, leaving the selection and the peg colours unchanged.
    if (index >= 0 && index < characterDistances.Count)
    {
      currentDistancePegIndex = index;

      UpdatePegColor();
    }
  }

  public void InitDebugDistances()
  {
    InitTicker();
    AddDebugDistance(CharacterStats.CharacterIDs.one, 500);
    AddDebugDistance(CharacterStats.CharacterIDs.two, 100);
    AddDebugDistance(CharacterStats.CharacterIDs.three, 100);
    AddDebugDistance(CharacterStats.CharacterIDs.four, 700);
    AddDebugDistance(CharacterStats.CharacterIDs.five, 50);

    CalculateDistancesForTicker();
  }

  public void AddDebugDistance(CharacterStats.CharacterIDs charID, int distance)
  {
    // Debug distances are scaled by 10 and stored as running totals, so 500 then 100 gives entries
    // 5000 and 6000. The list must already exist from InitTicker, as it does in
    // InitDebugDistances.
    int d = distance * 10;
    int runningTotal;
    if (characterDistances.Count == 0)
    {
      runningTotal = 0;
    }
    else
    {
      runningTotal = characterDistances[characterDistances.Count - 1].distance;
    }

    Distance newDistance;

    newDistance = new Distance();
    newDistance.charID = charID;
    newDistance.distance = d + runningTotal;

    characterDistances.Add(newDistance);

    // totalDistance grows by each scaled amount, matching the last running total only when the
    // list started empty and totalDistance was 0.
    totalDistance += d;
  }
}
