/*
 * Manages the QR scan view with the same set-once Instance pattern as the object-recognition
 * scanner. The first instance deactivates itself and caches the cameras, and one enabled later
 * hides them. TurnOffSystem acts at once, restoring every camera and returning to character select
 * before destroying the scan object.
 */
using UnityEngine;
using ALRITRA.Engine.Communications;
using ALRITRA.Engine.Gfx;
using ALRITRA.Engine.Player;

public class QRObject : MonoBehaviour {
	public GameObject gameCamera;
	public GameObject uiCamera;


	public static QRObject Instance
	{
		get { return _instance; }
		set
		{
			if (_instance == null)
			{
				_instance = value;
				
			}
		}
	}
	private static QRObject _instance;
	void Awake ()
	{
		if (Instance == null) 
		{
			Instance = this.GetComponent<QRObject> ();
			gameObject.SetActive (false);
			// Awake on any later instance skips this step, so those instances reach the cameras
			// through Instance.
			gameCamera = Camera.mainCamera.gameObject;
			for (int i = 0; i < Camera.allCameras.Length; i++)
			{
				if(Camera.allCameras[i].name.Equals("UI Camera"))
				{
					uiCamera = Camera.allCameras[i].gameObject;
				}
			}
		}
	}
	
	void  OnEnable()
	{
		if(this.GetComponent<QRObject>() != QRObject.Instance)
		{
			Instance.gameCamera.GetComponent<Camera>().enabled = false;
			Instance.uiCamera.GetComponent<Camera>().enabled = false;
		}
	}
	public void TurnOffSystem()
	{
		
		GUI.enabled = false;
		
		// Calling this on the Instance only disables the GUI; the cameras and screens are left
		// unchanged.
		if(this.GetComponent<QRObject>() != QRObject.Instance)
		{

			Instance.gameCamera.GetComponent<Camera>().enabled = true;
			Instance.uiCamera.GetComponent<Camera>().enabled = true;
			for(int i = 0; i < Camera.allCameras.Length; i++)
			{
				Camera.allCameras[i].enabled = true;
			}
			// The selected character is given back, as the back button's return to CharSelect does.
			ScreenManager.Instance.GetScreen(ScreenManager.UIScreen.CharSelect).GetComponent<CharacterScreen>().ResetCharacterButton(PlayerManager.Instance.SelectedCharacter);
			ScreenManager.Instance.SwitchScreens( ScreenManager.UIScreen.CharSelect);
            ScreenManager.Instance.HideBuyScanCharacter();
			Destroy(this.gameObject);
		}
	}
}
