using UnityEngine;
using ALRITRA.Engine.Communications;
using ALRITRA.Engine.Gfx;
using ALRITRA.Engine.Player;

public class IAPTestBUtton : MonoBehaviour {

	public enum TestButton
	{
		One = 1,
		Two = 2,
		Three = 3
	}
	public TestButton tb;
	public bool isCheevoButton;
	
	void OnMouseDown()
	{
		if (isCheevoButton) 
		{
			// Each case reports a fixed achievement id; 100.0 marks it fully complete.
			switch ((int)tb) 
			{
				case 1:
					//Below will reward on Android, but not in Editor; to test IOS Leaderboards you need to Build to IOS
					Social.ReportProgress("YOUR_ACHIEVEMENT_PREFIX_AQ", 100.0, AchievementCallback);
					break;
				case 2:
					//Same as above, but edited to report for second achievement
					Social.ReportProgress("YOUR_ACHIEVEMENT_PREFIX_Ag", 100.0, AchievementCallback);
					break;
				case 3:
					//Rewards third achievement
					Social.ReportProgress("YOUR_ACHIEVEMENT_PREFIX_Aw", 100.0, AchievementCallback);
					break;
			}
		}
		else
		{
			// The product names must exist in SoltabexIAP.Products, or the lookup fails before any
			// purchase starts.
			switch ((int)tb) {
			case 1:
				SoltabexIAP.PurchaseItem (SoltabexIAP.Products["test_item_1"],1);
				break;
			case 2:
				SoltabexIAP.PurchaseItem (SoltabexIAP.Products["test_item_2"],1);
				break;
			case 3:
				SoltabexIAP.PurchaseItem (SoltabexIAP.Products["test_item_3"],1);
				break;
			}
		}
	}
	
	private void AchievementCallback(bool callback)
	{
		
	}
}
