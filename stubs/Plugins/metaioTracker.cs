// Stand-in for the metaio AR SDK's metaioTracker component: what the game sets on it.
using UnityEngine;

public class metaioTracker : MonoBehaviour
{
	public enum ScanType { Character, Coin }

	public ScanType scanType;
}
