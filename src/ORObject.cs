/*
 * Manages the object-recognition scan view. The first instance becomes the static Instance,
 * deactivates itself and caches the main and UI cameras. An instance enabled later turns those
 * cameras off, finds its child tracker and sets the tracker's scan type from the Instance's
 * isCharacterScan flag. TurnOffSystem waits in a coroutine, then restores the cameras, switches to
 * character select or level up by scan type, and destroys the scan object.
 */
using UnityEngine;
using System.Collections;
using ALRITRA.Engine.Gfx;

public class ORObject : MonoBehaviour {
	public GameObject gameCamera;
	public GameObject uiCamera;
	
	public static ORObject Instance
	{
		get { return _instance; }
		set
		{
			// The setter assigns only once; later assignments are ignored while an instance is
			// held.
			if (_instance == null)
			{
				_instance = value;
				
			}
		}
	}
	private static ORObject _instance;


	public metaioTracker tracker;
	void Awake ()
	{
		if (Instance == null) 
		{
			Instance = this.GetComponent<ORObject> ();
			gameObject.SetActive (false);
			gameCamera = Camera.mainCamera.gameObject;
			for (int i = 0; i < Camera.allCameras.Length; i++)
			{
				if(Camera.allCameras[i].name.Equals("UI Camera"))
				{
					// If several cameras share this name, the last one found is kept.
					uiCamera = Camera.allCameras[i].gameObject;
				}
			}
		}
	}
	
	void  OnEnable()
	{
		if(this.GetComponent<ORObject>() != ORObject.Instance)
		{
			Instance.gameCamera.GetComponent<Camera>().enabled = false;
			Instance.uiCamera.GetComponent<Camera>().enabled = false;
			
			tracker = transform.FindChild("metaioTracker").GetComponent<metaioTracker>();
			isCharacterScan = Instance.isCharacterScan;
			if(isCharacterScan)
				tracker.scanType = metaioTracker.ScanType.Character;
			else
				tracker.scanType = metaioTracker.ScanType.Coin;

			isTurningOff = false;
		}
	}

	void OnGUI()
	{
		if (Debug.isDebugBuild)
			if (GUI.Button (new Rect (0,0,150,150), "Run Menu"))
				TurnOffSystem ();
	}

	private bool isTurningOff;

    public bool isCharacterScan;

	public void TurnOffSystem()
	{
		// The flag keeps repeated calls from starting a second coroutine; OnEnable clears it.
		if (!isTurningOff)
		{
			StartCoroutine (DelayTurnOff());
			isTurningOff = true;
		}
	}

	IEnumerator DelayTurnOff()
	{
		Debug.Log ("I am delaying");
		yield return new WaitForSeconds(0);
		GUI.enabled = false;
		
		// On the Instance itself this check fails, so only a scan copy restores the cameras and
		// destroys itself.
		if(this.GetComponent<ORObject>() != ORObject.Instance)
		{

            Instance.gameCamera.GetComponent<Camera>().enabled = true;
            Instance.uiCamera.GetComponent<Camera>().enabled = true;
			for(int i = 0; i < Camera.allCameras.Length; i++)
			{
				Camera.allCameras[i].enabled = true;
			}
			if(tracker.scanType == metaioTracker.ScanType.Character)
			{
				ScreenManager.Instance.SwitchScreens( ScreenManager.UIScreen.CharSelect);
                ScreenManager.Instance.HideBuyScanCharacter();
			}
			else
				ScreenManager.Instance.SwitchScreens( ScreenManager.UIScreen.LevelUp);

			Destroy(this.gameObject);
		}
	}
}
