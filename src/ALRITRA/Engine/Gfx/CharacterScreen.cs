using UnityEngine;
using ALRITRA.Engine.Player;

namespace ALRITRA.Engine.Gfx
{
	/// <summary>
	/// The character select screen (CharMenu): makes used-up character buttons choosable again.
	/// </summary>
	public class CharacterScreen : MonoBehaviour
	{
		public void ResetCharacterButton(CharacterStats.CharacterIDs characterID)
		{
			resetButtons(transform, characterID, false);
		}

		public void ResetAllButtons()
		{
			resetButtons(transform, 0, true);
		}

		/// <summary>
		/// Walks the whole tree, hidden buttons included, since the screen may be off when called.
		/// </summary>
		private void resetButtons(Transform parent, CharacterStats.CharacterIDs characterID, bool all)
		{
			for (int i = 0; i < parent.childCount; i++)
			{
				CharacterButton button = parent.GetChild(i).GetComponent<CharacterButton>();
				if (button != null && (all || button.thisCharacterID == characterID))
				{
					button.ResetCharacterUse();
				}
				resetButtons(parent.GetChild(i), characterID, all);
			}
		}
	}
}
