using UnityEngine;

using ALRITRA.Engine.Player;

namespace ALRITRA.Engine.Gfx
{
    public class CharacterPortraitSwap : MonoBehaviour
    {
        private void OnEnable()
        {
            // load the selected character portrait
            string characterImageName = "Character_Select_Char_" + (byte)PlayerManager.Instance.SelectedCharacter;
            Texture2D sprite = (Texture2D)Resources.Load("Textures/UI/CharacterSelect/" + characterImageName);

            // change out current image in Mesh
            this.renderer.material.SetTexture("_MainTex", sprite);
        }

    }
}
