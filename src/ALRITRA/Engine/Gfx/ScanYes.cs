/*
 * Shows the red off texture while pressed and the on texture when released. The release then
 * spawns an active copy of QRObject.Instance's game object.
 */
using UnityEngine;
using ALRITRA.Engine;
using ALRITRA.Engine.Player;

namespace ALRITRA.Engine.Gfx
{
	public class ScanYes : Button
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
			
			GameObject q = Instantiate(QRObject.Instance.transform.gameObject) as GameObject;
			q.SetActive( true );
			
		}
	}
}
