/*
 * On use through VRTK, cycles the target renderer's material through a list, then ends the use and
 * shows the using controller's tooltips.
 */
using UnityEngine;
using VRTK;
using VRTK.Highlighters;
using VRTK.UnityEventHelper;

[RequireComponent(typeof(VRTK_OutlineObjectCopyHighlighter))]
public class S_ZENRILIO_CHANGE_MATERIAL_BY_LIST : VRTK_InteractableObject
{
    public GameObject objectToModify;

    public Material[] materials;

    private int index;

    public override void StartUsing(VRTK_InteractUse currentUsingObject)
    {
        base.StartUsing(currentUsingObject);

        if (objectToModify == null)
        {
            objectToModify = gameObject;
        }

        if (materials.Length > 0 && objectToModify)
        {
            // index starts at 0 and advances before applying, so with three materials successive
            // uses give 1, 2, 0, 1, and the first entry appears only after a wrap.
            if (index == materials.Length - 1)
            {
                index = 0;
            }
            else
            {
                index = index + 1;
            }

            objectToModify.GetComponent<Renderer>().material = materials[index];

            GameObject go =
                currentUsingObject.gameObject;
            usingObject.ForceStopUsing();
            go.GetComponent<S_ZENRILIO_CONTROLLER_EVENTS>().ControllerToolTips.
                gameObject.SetActive(true);
        }
    }
}
