/*
 * Places and fills the price label beside the stat row being previewed, and switches on the
 * currency icon or, for a first-time player, a free icon. DragStatRoll calls ChangePriceAndMove on
 * each priced click, and both buttons call ShutoffObject to hide all three objects.
 */
using UnityEngine;
using ALRITRA.Engine.Player;
using StatIDs = ALRITRA.Engine.Player.Stats.StatIDs;
using ALRITRA.Engine.Gfx;


public class MovePrice : MonoBehaviour
{
    public GameObject CurrencyIcon;

    public GameObject FreeIcon;

    public void ChangePriceAndMove(StatIDs id, byte priceLevel)
    {
        gameObject.SetActive(true);
        CurrencyIcon.SetActive(true);

        byte firstTime = DragStatRoll.FirstTimePlayer;
        Debug.Log("FT: " + firstTime);

        // For a first-time player the label object and the currency icon are switched off and only
        // FreeIcon shows; the text and positions below are still set on the inactive objects.
        if (firstTime == 0)
        {
            Debug.Log("First TIME!");
            FreeIcon.SetActive(true);
            gameObject.SetActive(false);
            CurrencyIcon.SetActive(false);

        }

        TextRenderer textRend = GetComponent<TextRenderer>();
        if (textRend != null)
        {
            textRend.ClearText();
            // Shows the price for the previewed level, matching what ApplyButton charges; a level
            // outside 1 to 3 shows -1.
            textRend.RenderText(textRend.ThisRenderersText, "" + DeterminePriceToShow(priceLevel));
        }
        transform.localPosition = new Vector3(transform.localPosition.x, DeterminePositionToMoveTo(id), transform.localPosition.z);
        CurrencyIcon.transform.localPosition = new Vector3(CurrencyIcon.transform.localPosition.x, DeterminePositionToMoveTo(id), CurrencyIcon.transform.localPosition.z);
        // FreeIcon takes the currency icon's x and z after that icon has moved, and sits 0.05
        // higher.
        FreeIcon.transform.localPosition = new Vector3(CurrencyIcon.transform.localPosition.x, DeterminePositionToMoveTo(id) + 0.05f, CurrencyIcon.transform.localPosition.z);

    }

    public void ShutoffObject()
    {
        FreeIcon.SetActive(false);
        gameObject.SetActive(false);
        CurrencyIcon.SetActive(false);
    }

    /// <summary>
    /// Clears the text whenever the label is switched off, including through ShutoffObject and the
    /// first-time branch.
    /// </summary>
    void OnDisable()
    {
        TextRenderer textRend = GetComponent<TextRenderer>();
        if (textRend != null){ textRend.ClearText(); }
    }
    private float DeterminePositionToMoveTo(StatIDs id)
    {
        switch (id)
        {
            case StatIDs.Jump: return GUIConstants.Y_DOUBLEJUMP_LABEL;
            case StatIDs.Dash: return GUIConstants.Y_ATTACK_LABEL;
            case StatIDs.JumpHeight: return GUIConstants.Y_JUMP_LABEL;
            case StatIDs.Power: return GUIConstants.Y_BOOST_LABEL;
            // A stat that is not listed places everything at y 0.
            default: return 0f;
        }
    }

    private int DeterminePriceToShow(byte priceLevel)
    {
        switch (priceLevel)
        {
            case 1: return GUIConstants.LEVEL_1_PRICE;
            case 2: return GUIConstants.LEVEL_2_PRICE;
            case 3: return GUIConstants.LEVEL_3_PRICE;
            default: return -1;
        }
    }
}
