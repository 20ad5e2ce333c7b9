using UnityEngine;

public class SocialPopup : MonoBehaviour {
	
	// Use this for initialization
	private void Start () {
	
	}
	
	// Update is called once per frame
	private void Update () {
	
	}

	/// <summary>
	/// Shared by all social buttons; each one sets it before creating the popup.
	/// </summary>
	public static string URLtoGoTo = string.Empty;
}
