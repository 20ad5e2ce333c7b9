/// <summary>
/// Layout and price values shared by the menus.
/// </summary>
public static class GUIConstants
{
	// Stat level prices, the same as BuyStat charges.
	public const int LEVEL_1_PRICE = 350;
	public const int LEVEL_2_PRICE = 2100;
	public const int LEVEL_3_PRICE = 4200;

	// Local y of each stat row on the level-up screen.
	public const float Y_JUMP_LABEL = 0.18f;
	public const float Y_ATTACK_LABEL = 0.06f;
	public const float Y_BOOST_LABEL = -0.06f;
	public const float Y_DOUBLEJUMP_LABEL = -0.18f;

	// How far a stat roll is filled at each level, as a share of its full length.
	public const float X_StatLvl1 = 1f / 3f;
	public const float X_StatLvl2 = 2f / 3f;
	public const float X_StatLvl3 = 1f;

	// Depth of the truck when it sits in front of the camera.
	public const float Z_TruckBG = -1f;
}
