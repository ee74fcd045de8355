/*
 * Recolours an assigned UI text while the pointer is over this object: a fixed RGB colour on
 * enter, black on exit.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class S_ZENRILIO_FontColorHover : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public Text theText;

    public void OnPointerEnter(PointerEventData eventData)
    {
        theText.color = new Color32(21, 170, 227, 255);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        theText.color = Color.black;
    }
}
