/*
 * Checks that a trigger press reaches the selection script through a right controller carrying the
 * toolkit's event, grab, use, pointer-renderer and pointer components. A press while the renderer
 * is disabled leaves the selection empty. After the renderer and pointer are switched on and a
 * frame runs, the cursor touching a cube makes the next press select it and parent a highlight
 * model under it.
 */
using UnityEngine;
using VRTK;
using Xunit;

/// <summary>The device toolkit stand-in: events raised as the user would reach the scripts' listeners.</summary>
public class VrtkTests
{
    [Fact]
    public void Trigger_press_reaches_the_selection_listener()
    {
        Engine.Fresh();
        var controller = new GameObject("RightController");
        var events = controller.AddComponent<VRTK_ControllerEvents>();
        controller.AddComponent<VRTK_InteractGrab>();
        controller.AddComponent<VRTK_InteractUse>();
        var select = controller.AddComponent<S_ZENRILIO_SELECT_OBJECT_WITH_POINTER>();
        select.VRTK_StraightPointerRenderer = controller.AddComponent<VRTK_StraightPointerRenderer>();
        var pointer = controller.AddComponent<VRTK_Pointer>();
        pointer.pointerRenderer = select.VRTK_StraightPointerRenderer;
        // A press while the renderer is off, so that the pointer has no cursor, selects nothing.
        select.VRTK_StraightPointerRenderer.enabled = false;
        PlayerLoop.Step(0.02f);
        events.OnTriggerPressed(new ControllerInteractionEventArgs { buttonPressure = 1f });
        Assert.Null(select.selectedObject);
        select.VRTK_StraightPointerRenderer.enabled = true;
        pointer.Toggle(true);
        select.outlineMaterial = new Material(Shader.Find("Standard"));
        var chair = GameObject.CreatePrimitive(PrimitiveType.Cube);
        chair.name = "Chair";
        // The frame runs before the cursor is looked up by its generated name, so the test depends
        // on this order.
        PlayerLoop.Step(0.02f);

        var cursor = GameObject.Find("[VRTK][AUTOGEN][RightController][StraightPointerRenderer_Cursor]");
        Assert.Same(cursor, select.PointerCursor);
        // The collider entering the cursor stands for the pointer reaching the chair, and the
        // following press selects whatever the cursor touches.
        cursor.SendMessage("OnTriggerEnter", chair.GetComponent<Collider>());
        events.OnTriggerPressed(new ControllerInteractionEventArgs { buttonPressure = 1f });

        Assert.Same(chair, select.selectedObject);
        Assert.Equal("Chair_HighlightModel", select.selectedObjectHighlight.name);
        Assert.Same(chair.transform, select.selectedObjectHighlight.transform.parent);
    }
}
