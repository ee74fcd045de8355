// Stand-in for VRTK's pointers, pointer renderers, policy lists and teleporters, written from the scripts' calls.
// Nothing is ray-cast: whoever plays the user raises the destination events (OnDestinationMarkerSet...) on a pointer.
using System;
using UnityEngine;

namespace VRTK
{
    public struct DestinationMarkerEventArgs
    {
        public float distance;
        public Transform target;
        public RaycastHit raycastHit;
        public Vector3 destinationPosition;
    }
    public delegate void DestinationMarkerEventHandler(object sender, DestinationMarkerEventArgs e);

    public class VRTK_DestinationMarker : MonoBehaviour
    {
        public bool enableTeleport = true;
        [field: NonSerialized]
        public event DestinationMarkerEventHandler DestinationMarkerEnter, DestinationMarkerExit, DestinationMarkerSet;

        public virtual void OnDestinationMarkerEnter(DestinationMarkerEventArgs e) { DestinationMarkerEnter?.Invoke(this, e); }
        public virtual void OnDestinationMarkerExit(DestinationMarkerEventArgs e) { DestinationMarkerExit?.Invoke(this, e); }
        /// <summary>The listeners first, then every enabled teleporter if this marker may teleport.</summary>
        public virtual void OnDestinationMarkerSet(DestinationMarkerEventArgs e)
        {
            DestinationMarkerSet?.Invoke(this, e);
            if (!enableTeleport) return;
            foreach (var t in FindObjectsOfType<VRTK_BasicTeleport>())
                if (t.isActiveAndEnabled) t.Teleport(this, e);
        }
    }

    /// <summary>Active while its activation button is held, or from Toggle(true) / activateOnEnable; its renderer shows while it is active.</summary>
    public class VRTK_Pointer : VRTK_DestinationMarker, IButtonAliasListener
    {
        public VRTK_BasePointerRenderer pointerRenderer;
        public VRTK_ControllerEvents.ButtonAlias activationButton = VRTK_ControllerEvents.ButtonAlias.TouchpadPress;
        public bool activateOnEnable;
        public VRTK_PolicyList targetListPolicy;
        [NonSerialized] bool active;

        public bool IsPointerActive() { return active && isActiveAndEnabled; }

        public virtual void Toggle(bool state)
        {
            active = state;
            if (pointerRenderer != null) pointerRenderer.Refresh();
        }

        void IButtonAliasListener.OnButtonAlias(VRTK_ControllerEvents.ButtonAlias alias, bool pressed, ControllerInteractionEventArgs e)
        {
            if (alias == activationButton && alias != VRTK_ControllerEvents.ButtonAlias.Undefined) Toggle(pressed);
        }

        void OnEnable() { Toggle(activateOnEnable); }
        void OnDisable() { Toggle(false); }
    }

    /// <summary>While enabled it owns a container "[VRTK][AUTOGEN][controller][kind_Container]" holding its cursor, shown while its pointer is active.</summary>
    public class VRTK_BasePointerRenderer : MonoBehaviour
    {
        public Color validCollisionColor = Color.green;
        public Color invalidCollisionColor = Color.red;
        [NonSerialized] public GameObject actualCursor;
        [NonSerialized] GameObject container;

        public virtual bool IsCursorVisible() { return actualCursor != null && actualCursor.activeInHierarchy; }

        /// <summary>Makes the objects again if a scene change took them, and shows them while the pointer that uses this renderer is active.</summary>
        internal void Refresh()
        {
            if (!isActiveAndEnabled) return;
            if (container == null)
            {
                string kind = "[VRTK][AUTOGEN][" + gameObject.name + "][" + GetType().Name.Replace("VRTK_", "");
                container = new GameObject(kind + "_Container]");
                actualCursor = new GameObject(kind + "_Cursor]");
                actualCursor.transform.SetParent(container.transform, false);
            }
            var p = GetComponent<VRTK_Pointer>();
            container.transform.position = transform.position;
            container.transform.rotation = transform.rotation;
            container.SetActive(p != null && p.pointerRenderer == this && p.IsPointerActive());
        }

        protected virtual void OnEnable() { Refresh(); }
        protected virtual void OnDisable()
        {
            if (container != null) Destroy(container);
            container = null; actualCursor = null;
        }
        protected virtual void Update() { Refresh(); }
    }

    public class VRTK_StraightPointerRenderer : VRTK_BasePointerRenderer
    {
        public float maximumLength = 100f;
    }

    public class VRTK_BezierPointerRenderer : VRTK_BasePointerRenderer
    {
        public Vector2 maximumLength = new Vector2(10f, float.PositiveInfinity);
        public float cursorRadius = 0.5f;
    }

    public class VRTK_UIPointer : MonoBehaviour { }

    /// <summary>Plain: which objects a pointer may target is left to the scripts.</summary>
    public class VRTK_PolicyList : MonoBehaviour { }

    public class VRTK_NavMeshData : MonoBehaviour { }

    public delegate void TeleportEventHandler(object sender, DestinationMarkerEventArgs e);

    /// <summary>Moves the object it sits on (the play area) to a destination that a teleporting marker sets.</summary>
    public class VRTK_BasicTeleport : MonoBehaviour
    {
        [field: NonSerialized]
        public event TeleportEventHandler Teleporting, Teleported;

        public virtual void Teleport(VRTK_DestinationMarker marker, DestinationMarkerEventArgs e)
        {
            Teleporting?.Invoke(marker, e);
            transform.position = e.destinationPosition;
            Teleported?.Invoke(marker, e);
        }
    }

    public class VRTK_HeightAdjustTeleport : VRTK_BasicTeleport
    {
        public VRTK_NavMeshData navMeshData;
    }
}
