// Stand-in for VRTK's controller side (controller events, tooltips, controller highlighter), written from the scripts' calls.
// No controller is present: whoever plays the user raises the button events (OnTriggerPressed...) on a controller object.
using System;
using UnityEngine;

namespace VRTK
{
    public struct ControllerInteractionEventArgs
    {
        public float buttonPressure;
        public Vector2 touchpadAxis;
    }
    public delegate void ControllerInteractionEventHandler(object sender, ControllerInteractionEventArgs e);

    /// <summary>Components on the controller that act on a button alias (pointer, grab, use); called while enabled.</summary>
    internal interface IButtonAliasListener
    {
        void OnButtonAlias(VRTK_ControllerEvents.ButtonAlias alias, bool pressed, ControllerInteractionEventArgs e);
    }

    public class VRTK_ControllerEvents : MonoBehaviour
    {
        /// <summary>
        /// Only some of VRTK's button aliases exist in this stub; VRTK's own enum has more, such as
        /// touch and hairline aliases and ButtonOnePress.
        /// </summary>
        public enum ButtonAlias { Undefined, TriggerPress, TriggerClick, GripPress, TouchpadPress, ButtonTwoPress }

        [field: NonSerialized]
        public event ControllerInteractionEventHandler TriggerPressed, TriggerReleased, TriggerClicked, TriggerUnclicked,
            GripPressed, GripReleased, TouchpadPressed, TouchpadReleased, ButtonTwoPressed, ButtonTwoReleased;

        public bool triggerPressed, triggerClicked, gripPressed, touchpadPressed, buttonTwoPressed;

        public virtual void OnTriggerPressed(ControllerInteractionEventArgs e) { triggerPressed = true; Raise(TriggerPressed, ButtonAlias.TriggerPress, true, e); }
        public virtual void OnTriggerReleased(ControllerInteractionEventArgs e) { triggerPressed = false; Raise(TriggerReleased, ButtonAlias.TriggerPress, false, e); }
        public virtual void OnTriggerClicked(ControllerInteractionEventArgs e) { triggerClicked = true; Raise(TriggerClicked, ButtonAlias.TriggerClick, true, e); }
        public virtual void OnTriggerUnclicked(ControllerInteractionEventArgs e) { triggerClicked = false; Raise(TriggerUnclicked, ButtonAlias.TriggerClick, false, e); }
        public virtual void OnGripPressed(ControllerInteractionEventArgs e) { gripPressed = true; Raise(GripPressed, ButtonAlias.GripPress, true, e); }
        public virtual void OnGripReleased(ControllerInteractionEventArgs e) { gripPressed = false; Raise(GripReleased, ButtonAlias.GripPress, false, e); }
        public virtual void OnTouchpadPressed(ControllerInteractionEventArgs e) { touchpadPressed = true; Raise(TouchpadPressed, ButtonAlias.TouchpadPress, true, e); }
        public virtual void OnTouchpadReleased(ControllerInteractionEventArgs e) { touchpadPressed = false; Raise(TouchpadReleased, ButtonAlias.TouchpadPress, false, e); }
        public virtual void OnButtonTwoPressed(ControllerInteractionEventArgs e) { buttonTwoPressed = true; Raise(ButtonTwoPressed, ButtonAlias.ButtonTwoPress, true, e); }
        public virtual void OnButtonTwoReleased(ControllerInteractionEventArgs e) { buttonTwoPressed = false; Raise(ButtonTwoReleased, ButtonAlias.ButtonTwoPress, false, e); }

        /// <summary>The button's own event first, then the enabled pointer, grab and use of this controller bound to that alias.</summary>
        void Raise(ControllerInteractionEventHandler handler, ButtonAlias alias, bool pressed, ControllerInteractionEventArgs e)
        {
            if (handler != null) handler(this, e);
            // Only enabled listeners on this same object hear the alias here. In VRTK, a pointer
            // can instead point its controller field at a controller-events component on another
            // object.
            foreach (var l in GetComponents<IButtonAliasListener>())
                if (((Behaviour)l).isActiveAndEnabled) l.OnButtonAlias(alias, pressed, e);
        }
    }

    public class VRTK_ControllerTooltips : MonoBehaviour
    {
        public string triggerText = "";
    }

    public class VRTK_ObjectTooltip : MonoBehaviour
    {
        public Vector2 containerSize = new Vector2(100, 30);
    }

    public class VRTK_ControllerHighlighter : MonoBehaviour
    {
        public Color highlightTrigger = Color.clear;
    }

    /// <summary>Marks objects that the toolkit made (highlighter copies...).</summary>
    public class VRTK_PlayerObject : MonoBehaviour
    {
        public enum ObjectTypes { Null, Highlighter }
        public ObjectTypes objectType;
    }

    public class VRTK_SDKTransformModify : MonoBehaviour { }
}
