// Stand-in for VRTK's interaction system (interactable objects, touch, grab, use, highlighters), written from the scripts' calls.
// Touch is forced (ForceTouch); grab and use follow the controller's grab and use buttons, as in VRTK.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using VRTK.Highlighters;

namespace VRTK
{
    public struct ObjectInteractEventArgs
    {
        public GameObject target;
    }
    public delegate void ObjectInteractEventHandler(object sender, ObjectInteractEventArgs e);

    public struct InteractableObjectEventArgs
    {
        public GameObject interactingObject;
    }
    public delegate void InteractableObjectEventHandler(object sender, InteractableObjectEventArgs e);

    public class VRTK_InteractableObject : MonoBehaviour
    {
        public enum ValidDropTypes { NoDrop, DropAnywhere }

        public Color touchHighlightColor = Color.clear;
        public bool disableWhenIdle;
        public bool isGrabbable;
        public bool holdButtonToGrab = true;
        public bool stayGrabbedOnTeleport = true;
        public ValidDropTypes validDrop = ValidDropTypes.DropAnywhere;
        public bool isUsable;
        public bool holdButtonToUse = true;
        public bool useOnlyIfGrabbed;
        public bool pointerActivatesUseAction;

        [field: NonSerialized]
        public event InteractableObjectEventHandler InteractableObjectTouched, InteractableObjectUntouched,
            InteractableObjectGrabbed, InteractableObjectUngrabbed, InteractableObjectUsed, InteractableObjectUnused;

        [NonSerialized] protected VRTK_InteractUse usingObject;
        [NonSerialized] protected VRTK_InteractGrab grabbingObject;
        [NonSerialized] protected List<VRTK_InteractTouch> touchingObjects = new List<VRTK_InteractTouch>();

        public bool IsTouched() { return touchingObjects.Count > 0; }
        public bool IsGrabbed() { return grabbingObject != null; }
        public bool IsUsing() { return usingObject != null; }
        public GameObject GetUsingObject() { return usingObject != null ? usingObject.gameObject : null; }

        static InteractableObjectEventArgs Args(Component by) { return new InteractableObjectEventArgs { interactingObject = by != null ? by.gameObject : null }; }

        public virtual void OnInteractableObjectTouched(InteractableObjectEventArgs e) { InteractableObjectTouched?.Invoke(this, e); }
        public virtual void OnInteractableObjectUntouched(InteractableObjectEventArgs e) { InteractableObjectUntouched?.Invoke(this, e); }
        public virtual void OnInteractableObjectGrabbed(InteractableObjectEventArgs e) { InteractableObjectGrabbed?.Invoke(this, e); }
        public virtual void OnInteractableObjectUngrabbed(InteractableObjectEventArgs e) { InteractableObjectUngrabbed?.Invoke(this, e); }
        public virtual void OnInteractableObjectUsed(InteractableObjectEventArgs e) { InteractableObjectUsed?.Invoke(this, e); }
        public virtual void OnInteractableObjectUnused(InteractableObjectEventArgs e) { InteractableObjectUnused?.Invoke(this, e); }

        public virtual void StartTouching(VRTK_InteractTouch currentTouchingObject = null)
        {
            if (currentTouchingObject != null && !touchingObjects.Contains(currentTouchingObject)) touchingObjects.Add(currentTouchingObject);
            ToggleHighlight(true);
            OnInteractableObjectTouched(Args(currentTouchingObject));
        }
        public virtual void StopTouching(VRTK_InteractTouch previousTouchingObject = null)
        {
            touchingObjects.Remove(previousTouchingObject);
            if (!IsTouched()) ToggleHighlight(false);
            OnInteractableObjectUntouched(Args(previousTouchingObject));
        }
        public virtual void Grabbed(VRTK_InteractGrab currentGrabbingObject = null)
        {
            grabbingObject = currentGrabbingObject;
            OnInteractableObjectGrabbed(Args(currentGrabbingObject));
        }
        public virtual void Ungrabbed(VRTK_InteractGrab previousGrabbingObject = null)
        {
            grabbingObject = null;
            OnInteractableObjectUngrabbed(Args(previousGrabbingObject));
        }
        /// <summary>A use started by a controller's use button, or directly by whoever plays the user.</summary>
        public virtual void StartUsing(VRTK_InteractUse currentUsingObject = null)
        {
            usingObject = currentUsingObject;
            if (currentUsingObject != null) currentUsingObject.usedObject = this;
            OnInteractableObjectUsed(Args(currentUsingObject));
        }
        public virtual void StopUsing(VRTK_InteractUse previousUsingObject = null)
        {
            var user = previousUsingObject ?? usingObject;
            if (user != null && user.usedObject == this) user.usedObject = null;
            usingObject = null;
            OnInteractableObjectUnused(Args(user));
        }

        /// <summary>Shows the touch highlight colour on the object's highlighter, or takes it off.</summary>
        public virtual void ToggleHighlight(bool toggle)
        {
            var h = GetComponent<VRTK_BaseHighlighter>();
            if (h == null) return;
            if (toggle && touchHighlightColor != Color.clear) h.Highlight(touchHighlightColor);
            else h.Unhighlight();
        }

        public virtual void ForceStopAllInteractions()
        {
            foreach (var t in touchingObjects.ToArray()) t.ForceStopTouching();
            if (grabbingObject != null) grabbingObject.ForceRelease();
            if (usingObject != null) usingObject.ForceStopUsing();
        }

        protected virtual void Update() { }
    }

    public class VRTK_InteractTouch : MonoBehaviour
    {
        [field: NonSerialized]
        public event ObjectInteractEventHandler ControllerTouchInteractableObject, ControllerUntouchInteractableObject;
        [NonSerialized] GameObject touched;

        public GameObject GetTouchedObject() { return touched; }

        /// <summary>Touches the object (its interactable may sit on a parent), leaving any object touched before.</summary>
        public virtual void ForceTouch(GameObject obj)
        {
            var io = obj != null ? obj.GetComponentInParent<VRTK_InteractableObject>() : null;
            var target = io != null ? io.gameObject : obj;
            if (target == touched) return;
            ForceStopTouching();
            touched = target;
            if (io != null) io.StartTouching(this);
            if (touched == target) ControllerTouchInteractableObject?.Invoke(this, new ObjectInteractEventArgs { target = target });
        }

        public virtual void ForceStopTouching()
        {
            if (touched == null) return;
            var was = touched;
            touched = null;
            var io = was.GetComponent<VRTK_InteractableObject>();
            if (io != null) io.StopTouching(this);
            ControllerUntouchInteractableObject?.Invoke(this, new ObjectInteractEventArgs { target = was });
        }

        void OnDisable() { ForceStopTouching(); }
    }

    public class VRTK_InteractGrab : MonoBehaviour, IButtonAliasListener
    {
        public VRTK_ControllerEvents.ButtonAlias grabButton = VRTK_ControllerEvents.ButtonAlias.GripPress;
        [field: NonSerialized]
        public event ControllerInteractionEventHandler GrabButtonPressed, GrabButtonReleased;
        [field: NonSerialized]
        public event ObjectInteractEventHandler ControllerGrabInteractableObject, ControllerUngrabInteractableObject;
        [NonSerialized] VRTK_InteractableObject grabbed;
        Vector3 lastPosition;
        Quaternion lastRotation;

        public GameObject GetGrabbedObject() { return grabbed != null ? grabbed.gameObject : null; }

        /// <summary>Grabs the touched object if it is grabbable and held by no one.</summary>
        public virtual void AttemptGrab()
        {
            var touch = GetComponent<VRTK_InteractTouch>();
            var go = touch != null ? touch.GetTouchedObject() : null;
            var io = go != null ? go.GetComponent<VRTK_InteractableObject>() : null;
            if (grabbed != null || io == null || !io.enabled || !io.isGrabbable || io.IsGrabbed()) return;
            grabbed = io;
            lastPosition = transform.position; lastRotation = transform.rotation;
            io.Grabbed(this);
            ControllerGrabInteractableObject?.Invoke(this, new ObjectInteractEventArgs { target = go });
        }

        public virtual void ForceRelease()
        {
            if (grabbed == null) return;
            var io = grabbed;
            grabbed = null;
            io.Ungrabbed(this);
            ControllerUngrabInteractableObject?.Invoke(this, new ObjectInteractEventArgs { target = io.gameObject });
        }

        void IButtonAliasListener.OnButtonAlias(VRTK_ControllerEvents.ButtonAlias alias, bool pressed, ControllerInteractionEventArgs e)
        {
            if (alias != grabButton) return;
            if (pressed)
            {
                GrabButtonPressed?.Invoke(this, e);
                if (grabbed == null) AttemptGrab();
                else if (!grabbed.holdButtonToGrab) TryDrop();
            }
            else
            {
                GrabButtonReleased?.Invoke(this, e);
                if (grabbed != null && grabbed.holdButtonToGrab) TryDrop();
            }
        }

        void TryDrop() { if (grabbed.validDrop != VRTK_InteractableObject.ValidDropTypes.NoDrop) ForceRelease(); }

        /// <summary>The held object follows the controller's moves.</summary>
        void LateUpdate()
        {
            // Each frame the held object is carried by the controller's change in position and
            // rotation since the last frame, with no joint or physics. In VRTK this attaching is
            // left to the grab attach mechanic on the object.
            if (grabbed == null) return;
            var turn = transform.rotation * Quaternion.Inverse(lastRotation);
            var t = grabbed.transform;
            t.position = transform.position + turn * (t.position - lastPosition);
            t.rotation = turn * t.rotation;
            lastPosition = transform.position; lastRotation = transform.rotation;
        }

        void OnDisable() { ForceRelease(); }
    }

    public class VRTK_InteractUse : MonoBehaviour, IButtonAliasListener
    {
        public VRTK_ControllerEvents.ButtonAlias useButton = VRTK_ControllerEvents.ButtonAlias.TriggerPress;
        [field: NonSerialized]
        public event ControllerInteractionEventHandler UseButtonPressed, UseButtonReleased;
        [field: NonSerialized]
        public event ObjectInteractEventHandler ControllerUseInteractableObject, ControllerUnuseInteractableObject;
        [NonSerialized] internal VRTK_InteractableObject usedObject;

        public GameObject GetUsingObject() { return usedObject != null ? usedObject.gameObject : null; }

        /// <summary>Uses the grabbed object, or else the touched one, if it is usable.</summary>
        public virtual void AttemptUse()
        {
            var grab = GetComponent<VRTK_InteractGrab>();
            var touch = GetComponent<VRTK_InteractTouch>();
            var go = grab != null && grab.GetGrabbedObject() != null ? grab.GetGrabbedObject() : touch != null ? touch.GetTouchedObject() : null;
            var io = go != null ? go.GetComponent<VRTK_InteractableObject>() : null;
            if (usedObject != null || io == null || !io.enabled || !io.isUsable || (io.useOnlyIfGrabbed && !io.IsGrabbed())) return;
            io.StartUsing(this);
            ControllerUseInteractableObject?.Invoke(this, new ObjectInteractEventArgs { target = go });
        }

        public virtual void ForceStopUsing()
        {
            if (usedObject == null) return;
            var io = usedObject;
            io.StopUsing(this);
            usedObject = null;
            ControllerUnuseInteractableObject?.Invoke(this, new ObjectInteractEventArgs { target = io.gameObject });
        }

        void IButtonAliasListener.OnButtonAlias(VRTK_ControllerEvents.ButtonAlias alias, bool pressed, ControllerInteractionEventArgs e)
        {
            if (alias != useButton) return;
            if (pressed)
            {
                UseButtonPressed?.Invoke(this, e);
                if (usedObject != null && !usedObject.holdButtonToUse) ForceStopUsing();
                else AttemptUse();
            }
            else
            {
                UseButtonReleased?.Invoke(this, e);
                if (usedObject != null && usedObject.holdButtonToUse) ForceStopUsing();
            }
        }

        void OnDisable() { ForceStopUsing(); }
    }

    /// <summary>Plain: the scripts place and grab the object themselves while it is enabled.</summary>
    public class VRTK_ObjectAutoGrab : MonoBehaviour
    {
        public VRTK_InteractableObject objectToGrab;
    }

    /// <summary>
    /// Only holds the values. VRTK's component sends haptic pulses to the touching controller,
    /// which nothing here does.
    /// </summary>
    public class VRTK_InteractHaptics : MonoBehaviour
    {
        public float strengthOnTouch, durationOnTouch, intervalOnTouch;
    }

    /// <summary>
    /// Only holds the setting. VRTK's component changes renderer visibility on interaction, which
    /// nothing here does.
    /// </summary>
    public class VRTK_InteractObjectAppearance : MonoBehaviour
    {
        public bool rendererVisibleOnGrab = true;
    }
}

namespace VRTK.GrabAttachMechanics
{
    /// <summary>
    /// Only holds precisionGrab, and the grab ignores it. VRTK's version joins the grabbed object
    /// to the controller with a FixedJoint.
    /// </summary>
    public class VRTK_FixedJointGrabAttach : MonoBehaviour
    {
        public bool precisionGrab;
    }
}

namespace VRTK.Highlighters
{
    /// <summary>Holds the highlight state; nothing is drawn.</summary>
    public class VRTK_BaseHighlighter : MonoBehaviour
    {
        public bool active = true;
        public bool highlighted { get; private set; }
        public Color highlightColor { get; private set; }
        public virtual void Highlight(Color color) { if (!active) return; highlighted = true; highlightColor = color; }
        public virtual void Unhighlight() { highlighted = false; }
    }

    public class VRTK_OutlineObjectCopyHighlighter : VRTK_BaseHighlighter { }
}

namespace VRTK.UnityEventHelper
{
    /// <summary>Forwards an interactable object's use events to UnityEvents.</summary>
    public class VRTK_InteractableObject_UnityEvents : MonoBehaviour
    {
        /// <summary>
        /// Only use and unuse are forwarded. VRTK's helper also forwards touch, untouch, grab and
        /// ungrab.
        /// </summary>
        public UnityEvent<object, InteractableObjectEventArgs> OnUse = new UnityEvent<object, InteractableObjectEventArgs>();
        public UnityEvent<object, InteractableObjectEventArgs> OnUnuse = new UnityEvent<object, InteractableObjectEventArgs>();
        void OnEnable()
        {
            var io = GetComponent<VRTK_InteractableObject>();
            if (io == null) return;
            io.InteractableObjectUsed += Use; io.InteractableObjectUnused += Unuse;
        }
        void OnDisable()
        {
            var io = GetComponent<VRTK_InteractableObject>();
            if (io == null) return;
            io.InteractableObjectUsed -= Use; io.InteractableObjectUnused -= Unuse;
        }
        void Use(object o, InteractableObjectEventArgs e) { OnUse.Invoke(o, e); }
        void Unuse(object o, InteractableObjectEventArgs e) { OnUnuse.Invoke(o, e); }
    }
}
