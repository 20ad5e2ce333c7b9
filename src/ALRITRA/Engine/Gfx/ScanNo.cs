/*
 * Shows the red off texture while pressed and the on texture when released. On release it also
 * sets ORObject.Instance.isCharacterScan to false and spawns an active copy of that object.
 */
using UnityEngine;
using ALRITRA.Engine;
using ALRITRA.Engine.Player;

namespace ALRITRA.Engine.Gfx
{
	public class ScanNo : Button
	{
		void OnMouseDown()
	    {
	        base.OnMouseDown();
			Texture2D offTexture = (Texture2D)Resources.Load("Textures/UI/Scan/Red_Button_Off");
			renderer.material.SetTexture("_MainTex", offTexture);     
		}
		
		void OnMouseUp()
		{
			Texture2D onTexture = (Texture2D)Resources.Load("Textures/UI/Scan/Red_Button_On");
			renderer.material.SetTexture("_MainTex", onTexture);
			
			ORObject.Instance.isCharacterScan = false;
			GameObject q = Instantiate(ORObject.Instance.transform.gameObject) as GameObject;
			q.SetActive( true );
		}
	}
}
