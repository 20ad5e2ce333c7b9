/*
 * A lazily created singleton runs a temporary stat boost. PrepForStatBoost copies the selected
 * character's stats into PlayerActions.tempStats and subscribes to DragStatRoll clicks. Each click
 * is queued and uses up one boost; once none remain, each new click dismisses the earliest queued
 * roll. ApplyTempStats then sets every queued stat to level 3 on the copy, and ResetStatBoost
 * drops the copy and unsubscribes.
 */
using System;
using System.Collections;
using ALRITRA.Engine.Player;

public class TempStatBooster
{
	public delegate void BoostDepleted();
	/// <summary>
	/// Raised only through ReduceBoostCount; the decrements in ObtainRollAndId never fire it.
	/// </summary>
	public event BoostDepleted OutOfBoostEvent;

	private Stats tempCharacterStats;
	private CharacterStats.CharacterIDs characterToRestore;
	private static TempStatBooster instance;

	private int numberOfBoosts;

	private bool isBoosting;
	private bool hasAppliedStatChange;

	private TempStatBooster()
	{ }

	public virtual void OnBoostReduce()
	{
		if (OutOfBoostEvent != null)
			OutOfBoostEvent();
	}

	#region Properties

	public static TempStatBooster Instance
	{
		get
		{
			if (instance == null)
				instance = new TempStatBooster();
			return instance;
		}
	}

	public bool IsBoosting
	{
		get { return isBoosting; }
		set { isBoosting = value; }
	}

	public bool HasAppliedStatChanges
	{
		get { return hasAppliedStatChange; }
	}

	public bool OutOfBoosts
	{
		get { return numberOfBoosts <= 0; }
	}

	#endregion

	/// <summary>
	/// Fires the event on every call that leaves the count at or below zero, e.g. going from 1 to 0
	/// and again from 0 to -1.
	/// </summary>
	public void ReduceBoostCount()
	{
		numberOfBoosts--;

		if (numberOfBoosts <= 0)
			OnBoostReduce();
	}

	public void PrepForStatBoost()
	{
		// create a new object to avoid reference issues 
		PlayerActions.Instance.tempStats = new Stats(
													PlayerManager.Instance.SelectedCharacterStats);

		if (rollsClickedQueue == null)
			rollsClickedQueue = new Queue(4);
		else
			rollsClickedQueue.Clear(); // in case this is being called from a cleanup method

		// Removed first, so a second call without ResetStatBoost still leaves one handler.
		DragStatRoll.RollClickEvent -= ObtainRollAndId;
		DragStatRoll.RollClickEvent += ObtainRollAndId;

		isBoosting = true;
		hasAppliedStatChange = false;
	}

	public void ResetStatBoost()
	{
		isBoosting = false;

		PlayerActions.Instance.tempStats = null;

		DragStatRoll.RollClickEvent -= ObtainRollAndId;
	}

	public void SetNumberOfBoosts(int value)
	{
		// Accepts 0 to 12 inclusive; -1 or 13 throws.
		if (value < 0 || value > 12)
			throw new IndexOutOfRangeException("TempStatBooster.cs: value is greater than 12 or less than 0");

		numberOfBoosts = value;
	}

	struct RollIDMix
	{
		public DragStatRoll roll;
		public Stats.StatIDs id;
	}

	private void ObtainRollAndId(DragStatRoll nextRoll, Stats.StatIDs rollId)
	{
		RollIDMix nextRollData;
		nextRollData.roll = nextRoll;
		nextRollData.id = rollId;

		rollsClickedQueue.Enqueue(nextRollData);

		// With 2 boosts, clicks one and two bring the count to 0. Click three is queued, then the
		// first roll is dequeued and reset, so the queue keeps the latest two.
		if (numberOfBoosts == 0)
		{
			RollIDMix data = (RollIDMix)rollsClickedQueue.Dequeue();

			//---dismiss the earliest clicked roll
			data.roll.ResetRoll();
		}
		else
		{
			numberOfBoosts--;
		}
	}

	public void ApplyTempStats()
	{
		Stats tempStats = PlayerActions.Instance.tempStats;

		// Captured before the loop because Dequeue shrinks the queue while it runs.
		int count = rollsClickedQueue.Count;

		// apply the stat changes to the temporary stats
		for (int i = 0; i < count; i++)
		{
			RollIDMix data = (RollIDMix)rollsClickedQueue.Peek();

			tempStats.SetStatLevel(data.id, 3);

			rollsClickedQueue.Dequeue();
		}

		rollsClickedQueue.Clear();

		// Later clicks go straight to dismissal until SetNumberOfBoosts is called again.
		numberOfBoosts = 0;

		hasAppliedStatChange = true;
	}

	private Queue rollsClickedQueue;
}
