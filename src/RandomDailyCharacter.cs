using UnityEngine;
using ALRITRA.Engine.Player;
using ALRITRA.Engine.Gfx;

public class RandomDailyCharacter : MonoBehaviour
{
	private bool choseRandomCharacter;
	private CharacterStats.CharacterIDs randomID; //Which character we are going to be unlocking

	public RandomCharButton randomCharButton; //Button in the Character Select screen that will display whatever the random character is.

	public static int lastSavedDay; //Last day that the random character was selected. In case the game doesn't run on the current day

	private void OnEnable()
	{
		// One pick a day: later enables keep today's pick and the random button as they are.
		if(!choseRandomCharacter)
			ChooseRandomCharacter();
	}

	/// <summary>
	/// Chooses a random character to be available for the day: This character's button will remain unlocked even if the character is locked
	/// </summary>
	private void ChooseRandomCharacter()
	{
		// DayOfYear runs from 1 to 365, or 366 in a leap year, so lastSavedDay is compared on that
		// same scale.
		int currentDay = System.DateTime.Now.DayOfYear;

		// Only the day right after lastSavedDay, or the first day after a year rollover, clears
		// the flag and triggers a new pick. Any other gap, or the same day, keeps the current
		// choice.
		if(lastSavedDay + 1 == currentDay) //Within 24 hours since the last day
		{
			choseRandomCharacter = false;
		}
		// The year that ended decides how many days it had.
		else if(currentDay == 1 && lastSavedDay + 1> 366 &&  //If the new year is upon us and it's a leap year, set the boolean to reset the deal
		   System.DateTime.IsLeapYear(System.DateTime.Today.Year - 1))
		{
			choseRandomCharacter = false;
		}
		else if(currentDay == 1 && lastSavedDay + 1 > 365 && //Same as above, but not leap year
		   !System.DateTime.IsLeapYear(System.DateTime.Today.Year - 1))
		{
			choseRandomCharacter = false;
		}
		else
		{
			choseRandomCharacter = true;
		}

		// True means today's pick stands, so the random button is hidden rather than re-rolled.
		if(choseRandomCharacter)//already chose character, don't reset this value
		{
			randomCharButton.HideButton();
		}
		else
		{
			// Saves before the new pick is made, so the stored state reflects the counter as it
			// was.
			PlayerManager.Instance.Save();//Save the current counter before adding to it
			ObtainLockedCharacters();
			UnlockCharacterButton();
			choseRandomCharacter = true;
		}
	}

	/// <summary>
	/// Finds which characters haven't been unlocked yet and picks one of them at random.
	/// The iteration begins at index 1, so the first character ID is never added to the pool.
	/// </summary>
	private void ObtainLockedCharacters()
	{
		bool status;
		System.Collections.Generic.List<byte> lockedCharacters = new System.Collections.Generic.List<byte>();//characters still locked, rebuilt every daily deal

		// The byte counter starts at 1, so enum value 0 is never a candidate. The enum must keep
		// fewer than 256 names for the byte to reach the end.
		for(byte i = 1; i < System.Enum.GetNames(typeof(CharacterStats.CharacterIDs)).Length;i++)
		{//loop through every character ID, starting from the second one
			CharacterStats.CharacterIDs characterID = (CharacterStats.CharacterIDs) i;

			try
			{
				status = PlayerManager.Instance.GetCharacterStats(characterID).IsUnlocked;
			}
			catch(System.SystemException except)
			{
				Debug.Log("Can't find key (RandomDailyCharacter.cs:" + except.Message);
				// A lookup failure stops the scan, so only IDs checked before the failure can
				// enter the pool.
				break;
			}

			if(!status)
			{
				lockedCharacters.Add(i);

			}
		}
			// With no locked characters, randomID keeps its previous value and no button is
			// switched here.
			if(lockedCharacters.Count <= 0)
				return;

			// The integer Random.Range excludes the upper bound. For example, Count 3 yields 0, 1
			// or 2.
			int pickedIndex = Random.Range(0,lockedCharacters.Count);//Picks one of the indices of lockedCharacters

			randomID = (CharacterStats.CharacterIDs) lockedCharacters[pickedIndex];//Finally, we've got our random enum.

			lockedCharacters.Clear();
			lockedCharacters = null;
	}

	/// <summary>
	/// Unlocks the chosen character button and designates a parent object to display its attributes and add it to the daily special panel in Character Select
	/// </summary>
	private void UnlockCharacterButton()
	{
		// This is only an initial value. The loop below reassigns it from child 0 onward.
		CharacterButton charButt = transform.GetChild(4).GetComponent<CharacterButton>();

		for(byte i = 0; i < transform.childCount; i++)
		{
			try
			{
				charButt =  transform.GetChild(i).GetComponent<CharacterButton>();
			}
			catch(System.NullReferenceException nextExcept)
			{
				Debug.Log("Null ref on charButt (RandomDailyCharacter.cs): " + nextExcept.Message);
				continue;
			}

			// The scan stops at the first child without a CharacterButton. Buttons must therefore
			// come before any other children.
			if(charButt == null)//No more character buttons among the children
			{
				return;
			}

			if(charButt.thisCharacterID == randomID)//If they're the same character, unlock the character
			{
				// The button is flagged here before it is handed to the random button, so
				// SwitchRandomChar sees it already marked.
				charButt.randomChoice = true;
				randomCharButton.SwitchRandomChar(charButt);
				break;//No need to check the remaining indices
			}
		}

		//Take away references for the garbage collector
		charButt = null; 
	}
}
