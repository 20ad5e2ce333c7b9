/*
 * Shows the selected character's portrait, or its locked variant, and the character's name on
 * enable, then swaps in a stat-specific display material whenever a stat roll is clicked.
 * BackToCharacter writes the portrait texture onto whichever material is currently assigned, so
 * after a swap it does not restore the original material.
 */
using UnityEngine;
using ALRITRA.Engine.Player;
using StatIDs = ALRITRA.Engine.Player.Stats.StatIDs;
using ALRITRA.Engine.Gfx;

public class StatImage : MonoBehaviour
{
	StatIDs imageID;

	string filePath = "Textures/UI/UpgradeScreen/Materials/";
	public TextRenderer nameText;

	void OnEnable()
	{
		DragStatRoll.RollClickEvent += ObtainValuesToSwitch;

		byte id = (byte)PlayerManager.Instance.SelectedCharacter;
		string path = "Textures/UI/CharacterSelect/Character_Select_Char_";
		// The byte id is appended as decimal digits: character value 2 gives
		// Character_Select_Char_2, or Character_Select_Char_2_Locked when that character is
		// locked.
		string final = path + id;
		if (!PlayerManager.Instance.GetCharacterStats(PlayerManager.Instance.SelectedCharacter).IsUnlocked)
			final += "_Locked";
		Texture2D tempTex = (Texture2D)Resources.Load(final); 
		renderer.material.SetTexture("_MainTex", tempTex);

		if (nameText)
		{
			// Any exception from clearing or rendering the name is swallowed, which leaves the
			// portrait and the event subscription already in place.
			try
			{
				nameText.ClearText();
				nameText.RenderText(nameText.ThisRenderersText, CharacterStats.GetCharacterName(PlayerManager.Instance.SelectedCharacter));
			}
			catch (System.Exception)
			{ }
		}
	}

	void OnDisable()
	{
		DragStatRoll.RollClickEvent -= ObtainValuesToSwitch;
	}

	public void BackToCharacter()
	{
		byte id = (byte)PlayerManager.Instance.SelectedCharacter;
		string path = "Textures/UI/CharacterSelect/Character_Select_Char_";
		string final = path + id;
		if (!PlayerManager.Instance.GetCharacterStats(PlayerManager.Instance.SelectedCharacter).IsUnlocked)
			final += "_Locked";
		Texture2D tempTex = (Texture2D)Resources.Load(final);
		renderer.material.SetTexture("_MainTex", tempTex);
	}

	void ObtainValuesToSwitch(DragStatRoll roll, StatIDs id)
	{
		imageID = id;
		switch (imageID)
		{
			case StatIDs.Dash:
				{
					renderer.material = (Material)Resources.Load(filePath + "Display_Dash");
					break;
				}
			case StatIDs.Jump:
				{
					renderer.material = (Material)Resources.Load(filePath + "Display_Double_Jump");
					break;
				}
			case StatIDs.JumpHeight:
				{
					renderer.material = (Material)Resources.Load(filePath + "Display_Jump");
					break;
				}
			case StatIDs.Power:
				{
					renderer.material = (Material)Resources.Load(filePath + "Display_Special");
					break;
				}
			// Other stat IDs keep the current material, though imageID is still updated.
			default:
				break;
		}
	}
}
