using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;
using ALRITRA.Engine.Communications;
//Achievements class that synchronized achievements between devices
public class Achievements
{
	//Set this number to the number of achievements on the device
	public static int NumberOfAchievements = 3; //Example for only three achievements
	public class Achievement
	{
		public bool IsSynced;
		public bool IsAchieved;
		public string Key;
	}
	//Update this enum to reflect the devices achievements!
	//It is good practice to make sure first N achievements start at 0
	public enum AchievementID:byte
	{
		OneHundredCoins = 0,
		OneThousandCoins = 1,
		TenThousandCoins = 2
	}
	private string AndroidAchievementPrefix = "YOUR_ACHIEVEMENT_PREFIX_";
	//Dictionary in near-constant time
	private Dictionary<AchievementID, Achievement> theAchievements;
	//On construction, first create dictionary and add a reference to each achievement,
	//Then initialize the device-specific keys, and ParseOnlineAchievements to sync
	public Achievements ()
	{
		// Only these three ids get entries, so a cast of any other byte to AchievementID throws on
		// lookup.
		theAchievements = new Dictionary<AchievementID, Achievement> (NumberOfAchievements);
		theAchievements.Add(AchievementID.OneHundredCoins, new Achievement());
		theAchievements.Add(AchievementID.OneThousandCoins, new Achievement());
		theAchievements.Add(AchievementID.TenThousandCoins, new Achievement());
		// Keys must be set before ParseOnlineAchievements, since the sync compares server ids
		// against them.
		initAndroidKeys();
		ParseOnlineAchievements();
	}
	//Function that parses the online achievements
	public void ParseOnlineAchievements()
	{
		Social.LoadAchievements(SyncAchievements);
	}
	//Achieving and making sure it is sent, else it will queue it
	//There is a small problem here with it only being sent when we resend it
	//i.e. if you do NOT sync with server here, you will reach a state where
	//It will be achieved locally, but never sent to the server, so be sure
	//to sync after you Achieve
	public bool Achieve(AchievementID id)
	{
		if (theAchievements[id].IsAchieved) 
		{
			return false;
		}
		// Each report's callback is given its own id, so callbacks that arrive late mark the
		// achievement they were sent for.
		//Report to social 
		Social.ReportProgress (
			GetAchievementString(id),100.0f,cb => CheevoCallback(id, cb));
		// The local flag is set at once, whatever the server callback later reports.
		return theAchievements [id].IsAchieved = true;
	}
	//This method syncs the achievements with the online platform
	//Basically initializes the local counterparts
	private void SyncAchievements(IAchievement[] achievements)
	{
		if (achievements.Length > 0)
		{
			for (int i = 0; i < achievements.Length; i++)
			{
				IAchievement achievement = achievements[i];
				// The loop casts 0..Count-1 to AchievementID, so the enum values must stay
				// contiguous from 0 and match the dictionary size.
				for (int j = 0; j < theAchievements.Count; j++)
				{
					if(achievement.id.Equals(GetAchievementString((AchievementID)j)))
					{
						//If the server has it achieved and we don't track it, update
						if(achievement.completed && !theAchievements[(AchievementID)j].IsAchieved)
						{
							theAchievements[(AchievementID)j].IsAchieved = true;
							theAchievements[(AchievementID)j].IsSynced = true;
						}
						else if(!achievement.completed && theAchievements[(AchievementID)j].IsAchieved)
						{
							// Cleared so that Achieve reports it again rather than returning at once.
							theAchievements[(AchievementID)j].IsAchieved = false;
							Achieve((AchievementID)j);
						}
					}
				}

			}
		}
	}
	//Simple access method that takes in the enum
	//And returns the string associated to that enum
	public string GetAchievementString(AchievementID id)
	{
		//We must make sure we have continuity of achievements between parsing
		//An enum and the dictionary indices
		return theAchievements [id].Key;
	}
	//The callback method that sets the Synced state of an achievement
	//At the moment, there is no way to see if cb is false,
	//It will just return
	private void CheevoCallback(AchievementID IDToSync, bool cb)
	{
		//This should be sufficient because the callback is still executed
		//Locally, even when everything is false
		if (cb)
		{
			// With cb false, IsSynced stays as it was, so a failed report leaves the achievement
			// achieved but unsynced.
			theAchievements [IDToSync].IsSynced = true;
		}
	}
	//Initialize Android Key references
	//Note that these keys must be in the same order as the AchievementID Enum!
	private void initAndroidKeys()
	{
		theAchievements [AchievementID.OneHundredCoins].Key = AndroidAchievementPrefix + "AQ";
		theAchievements [AchievementID.OneThousandCoins].Key = AndroidAchievementPrefix + "Ag";
		theAchievements [AchievementID.TenThousandCoins].Key = AndroidAchievementPrefix + "Aw";
	}
	private void initIOSKeys()
	{
		theAchievements [AchievementID.OneHundredCoins].Key = "test_1";
		theAchievements [AchievementID.OneThousandCoins].Key = "test_2";
		theAchievements [AchievementID.TenThousandCoins].Key = "test_3";
	}
	private void initEditorTestKeys()
	{
		// Keys come out as "test0", "test1" and so on, in dictionary enumeration order.
		for(int i = 0; i < theAchievements.Count; i++)
			theAchievements.ElementAt (i).Value.Key = "test" + i;
	}
}
