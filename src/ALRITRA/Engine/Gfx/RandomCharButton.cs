using UnityEngine;

namespace ALRITRA.Engine.Gfx
{
	/// <summary>
	/// The button in Character Select that shows the day's random character.
	/// </summary>
	public class RandomCharButton : MonoBehaviour
	{
		/// <summary>
		/// Today's character was already chosen: nothing to show.
		/// </summary>
		public void HideButton()
		{
			gameObject.SetActive(false);
		}

		/// <summary>
		/// Shows the portrait of the character on the given button.
		/// </summary>
		public void SwitchRandomChar(CharacterButton characterButton)
		{
			gameObject.SetActive(true);
			Texture2D sprite = (Texture2D)Resources.Load("Textures/UI/CharacterSelect/Character_Select_Char_" + (byte)characterButton.thisCharacterID);
			renderer.material.SetTexture("_MainTex", sprite);
		}
	}
}
