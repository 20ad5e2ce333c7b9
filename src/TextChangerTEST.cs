/*
 * Debug overlay that stacks three buttons at the left edge, each switching LocalizationManager to
 * Finnish, French or German.
 */
using UnityEngine;
using ALRITRA.Engine.Localization;


public class TextChangerTEST : MonoBehaviour 
{



	void OnGUI()
	{
		if (GUI.Button(new Rect(0, 145, 100, 30), "Finnish"))
		{
			LocalizationManager.Instance.ChangeLanguage(Languages.Finnish);
		}
		if (GUI.Button(new Rect(0, 180, 100, 30), "French"))
		{
			LocalizationManager.Instance.ChangeLanguage(Languages.French);
		}
		if (GUI.Button(new Rect(0, 215, 100, 30), "German"))
		{
			LocalizationManager.Instance.ChangeLanguage(Languages.German);
		}
	}
}
