/*
 * Makes one stat bar clickable. A click picks the level to preview, starts the bar's roll
 * animation toward it, places the price label and raises the static RollClickEvent. Every enabled
 * roll and both buttons hear that event, and the other rolls return to their saved levels, so only
 * one preview shows at a time. FirstTimePlayer is shared by all rolls and both buttons.
 */
using UnityEngine;
using ALRITRA.Engine.Player;
using StatIDs = ALRITRA.Engine.Player.Stats.StatIDs;
using ALRITRA.Engine.Gfx;


public class DragStatRoll : MonoBehaviour
{
	public HideRollBusiness rollThinger;
	public StatIDs thisStat;

    public MovePrice movePrice;

    /// <summary>
    /// A value of 0 selects the free first-level path here, in MovePrice and in ApplyButton;
    /// ApplyButton sets it to 1 after granting the free level.
    /// </summary>
    public static byte FirstTimePlayer;

	public delegate void RollWasClicked(DragStatRoll theRoll, StatIDs thisStat);
    public static event RollWasClicked RollClickEvent;
    public virtual void OnRollClick()
    {
        if(RollClickEvent != null)
            RollClickEvent(this, thisStat);
    }

	void Start()
	{
	    byte currentLevel = PlayerManager.Instance.SelectedCharacterStats.GetStatLevel(thisStat);
		rollThinger.Init(currentLevel);
	}

	void OnEnable()
	{
		RollClickEvent += AnotherRollClicked;
		// Re-initialising from saved stats on each enable picks up any level changes saved while
		// the roll was disabled.
		byte currentLevel = PlayerManager.Instance.SelectedCharacterStats.GetStatLevel(thisStat);
		rollThinger.Init(currentLevel);
	}
	void OnDisable()
	{
		RollClickEvent -= AnotherRollClicked;
	}
	private void OnMouseDown()
	{

		bool unlock = PlayerManager.Instance.SelectedCharacterStats.IsUnlocked;
		if(!unlock) { return; }
        
        if (FirstTimePlayer == 0)
        {
            rollThinger.StartMoving(1);
            movePrice.ChangePriceAndMove(thisStat, 1);
            OnRollClick();
            return;
        }


		if(TempStatBooster.Instance.IsBoosting)
		{
			// During a boost a click previews level 3 with no price label, and it is ignored once
			// the boost's changes are applied.
			if(TempStatBooster.Instance.HasAppliedStatChanges) { return; }
			else { rollThinger.StartMoving(3); }
		}
		else
		{
			byte currentLevel = PlayerManager.Instance.SelectedCharacterStats.GetStatLevel(thisStat);
			currentLevel++;
			// A saved level of 2 previews 3. A saved level of 3 becomes 4, and the click is
			// ignored without raising the event.
			if(currentLevel > 3) { return; }

			rollThinger.StartMoving(currentLevel);
            movePrice.ChangePriceAndMove(thisStat, currentLevel);
		}

        OnRollClick();
	}

	public void ResetRoll()
	{
		byte currentLevel = PlayerManager.Instance.SelectedCharacterStats.GetStatLevel(thisStat);
		rollThinger.ResetToPreviousLocation(currentLevel);
	}
	private void AnotherRollClicked(DragStatRoll statRoll, StatIDs id)
	{
		// Rolls do not reset each other while a boost is running.
		if(TempStatBooster.Instance.IsBoosting) { return; }

		if(statRoll != this) { ResetRoll(); }
	}
}
