/*
 * Styles a menu button through its "Text" and "Underline" direct children, which must both exist
 * with Text components. Pointer enter switches to the hover font and colour and draws an
 * underscore underline, and pointer exit restores the standard look. forceStyleSelected applies
 * the hover look and sets selected, which makes later enter and exit events do nothing.
 * unForceStyleSelected restores the standard look, clears selected, and re-enables the hover
 * changes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.XR;




public class S_ZENRILIO_MENU_BUTTON_DESIGN : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{

    public Font standardFont, onPointerEnterFont;
    public Color standardColor, onPointerEnterColor;
    public Font underlineFont;
    public Color underlineColor;




    /// <summary>
    /// Set only by the two force methods; while it is true, hover events leave the style alone.
    /// </summary>
    public bool selected;

    void Start()
    {
        this.transform.Find("Text").gameObject.GetComponent<Text>().font = standardFont;
        this.transform.Find("Text").gameObject.GetComponent<Text>().color = standardColor;
        // The underline starts empty, so it is invisible until hover or selection writes
        // underscores into it.
        this.transform.Find("Underline").gameObject.GetComponent<Text>().text = "";
        this.transform.Find("Underline").gameObject.GetComponent<Text>().font = underlineFont;
        this.transform.Find("Underline").gameObject.GetComponent<Text>().color = underlineColor;
    }

    

    public void OnPointerEnter(PointerEventData pointerEventData)
    {
        if (selected == false)
        {
            this.transform.Find("Text").gameObject.GetComponent<Text>().font = onPointerEnterFont;
            this.transform.Find("Text").gameObject.GetComponent<Text>().color = onPointerEnterColor;
            // The underline is eight underscores drawn in underlineFont, set once in Start.
            this.transform.Find("Underline").gameObject.GetComponent<Text>().text = "________";
        }
        
    }
    public void OnPointerExit(PointerEventData pointerEventData)
    {
        if (selected == false)
        {
            this.transform.Find("Text").gameObject.GetComponent<Text>().font = standardFont;
            this.transform.Find("Text").gameObject.GetComponent<Text>().color = standardColor;
            this.transform.Find("Underline").gameObject.GetComponent<Text>().text = "";
        }
        
    }

    public void forceStyleSelected()
    {
        this.transform.Find("Text").gameObject.GetComponent<Text>().font = onPointerEnterFont;
        this.transform.Find("Text").gameObject.GetComponent<Text>().color = onPointerEnterColor;

        this.transform.Find("Text").gameObject.GetComponent<Text>().text = this.transform.Find("Text").gameObject.GetComponent<Text>().text;


        this.transform.Find("Underline").gameObject.GetComponent<Text>().text = "________";

        selected = true;

        UnityEngine.Debug.Log("Force selected style on object"+ name);
    }


    public void unForceStyleSelected()
    {
        this.transform.Find("Text").gameObject.GetComponent<Text>().font = standardFont;
        this.transform.Find("Text").gameObject.GetComponent<Text>().color = standardColor;
        this.transform.Find("Underline").gameObject.GetComponent<Text>().text = "";
        // Font and colour of the underline are reset here as well, matching the state Start sets.
        this.transform.Find("Underline").gameObject.GetComponent<Text>().font = underlineFont;
        this.transform.Find("Underline").gameObject.GetComponent<Text>().color = underlineColor;
        selected = false;
        UnityEngine.Debug.Log("Force unselected style on object" + name);
    }



}
