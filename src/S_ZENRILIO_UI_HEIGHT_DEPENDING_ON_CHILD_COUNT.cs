/*
 * A tenth of a second after start, sets this UI element's height to fit its active children plus
 * spacing, keeping its width.
 */
using UnityEngine;

public class S_ZENRILIO_UI_HEIGHT_DEPENDING_ON_CHILD_COUNT : MonoBehaviour
{
    public int childCount;
    public float childSpacing;
    public float totalChildHeight;
    public float bottomSpacing;

    // Start is called before the first frame update
    void Start()
    {

        Invoke("doThing",0.1f);

    }




    void doThing()
    {
        foreach (Transform child in transform)
        {
            if (child.gameObject.activeInHierarchy)
            {

                Debug.Log(child.name + " is active");


                // Sums add onto the current field values, which are not reset; from zero, three
                // active children of height 40 with spacing 10 and bottom spacing 20 give 150 and
                // a final height of 170.
                childCount = childCount + 1;
                // Every active child must have a RectTransform.
                totalChildHeight = totalChildHeight + child.GetComponent<RectTransform>().sizeDelta.y + childSpacing;

            }
        }


        RectTransform rt = (RectTransform)GetComponent(typeof(RectTransform));

        rt.sizeDelta = new Vector2(rt.sizeDelta.x, totalChildHeight + bottomSpacing);



    }



}
