/*
 * On disable, finds the child named TextRendererParent and clears each TextRenderer directly under
 * it, hiding their glyph quads. If there is no such child, it throws.
 */
using UnityEngine;
using System;
using ALRITRA.Engine.Player;

namespace ALRITRA.Engine.Gfx
{
	public class ShowHideText : MonoBehaviour 
	{
		void OnDisable()
		{
			Transform renderParent = transform;
			
			for(int i=0;i<gameObject.transform.childCount; i++)
			{
				if(gameObject.transform.GetChild(i).name.Equals("TextRendererParent"))
				{
					renderParent = gameObject.transform.GetChild(i);
					break;
				}
			}
			// renderParent is still this transform only when no child matched the name.
			if(renderParent == transform)
			{
				throw new NullReferenceException( "ShowHideText.cs: CANT FIND RENDER PARENT, BRO. FIX IT." );
			}
			
			TextRenderer renderer;
			for(int i=0;i<renderParent.childCount; i++)
			{
				renderer = renderParent.GetChild(i).GetComponent<TextRenderer>();
				if(renderer != null)
				{
					renderer.ClearText();
				}
			}
		}
	}
}
