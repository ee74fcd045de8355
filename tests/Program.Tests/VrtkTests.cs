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
        pointer.Toggle(true);
        select.outlineMaterial = new Material(Shader.Find("Standard"));
        var chair = GameObject.CreatePrimitive(PrimitiveType.Cube);
        chair.name = "Chair";
        PlayerLoop.Step(0.02f);

        var cursor = GameObject.Find("[VRTK][AUTOGEN][RightController][StraightPointerRenderer_Cursor]");
        Assert.Same(cursor, select.PointerCursor);
        cursor.SendMessage("OnTriggerEnter", chair.GetComponent<Collider>());
        events.OnTriggerPressed(new ControllerInteractionEventArgs { buttonPressure = 1f });

        Assert.Same(chair, select.selectedObject);
        Assert.Equal("Chair_HighlightModel", select.selectedObjectHighlight.name);
        Assert.Same(chair.transform, select.selectedObjectHighlight.transform.parent);
    }

    [Fact]
    public void Use_button_on_a_touched_cabinet_reaches_its_StartUsing()
    {
        Engine.Fresh();
        var cabinet = new GameObject("Cabinet");
        var anim = cabinet.AddComponent<Animation>();
        var open = new AnimationClip { name = "Open" };
        var meuble = cabinet.AddComponent<S_ZENRILIO_MEUBLE_ANIMATION>();
        meuble.animationParent = anim;
        meuble.openAnimationClip = open;
        var controller = new GameObject("RightController");
        var events = controller.AddComponent<VRTK_ControllerEvents>();
        var touch = controller.AddComponent<VRTK_InteractTouch>();
        controller.AddComponent<VRTK_InteractUse>();
        PlayerLoop.Step(0.02f);

        touch.ForceTouch(cabinet);
        events.OnTriggerPressed(new ControllerInteractionEventArgs { buttonPressure = 1f });
        Assert.True(meuble.IsUsing());
        PlayerLoop.Step(0.02f);
        Assert.True(anim.isPlaying);
        Assert.Same(open, anim.clip);
        Assert.True(meuble.IsMoving);

        // Once opened, the cabinet itself ends the use so that the next press closes it.
        PlayerLoop.Advance(1.5f);
        Assert.False(anim.isPlaying);
        Assert.False(meuble.IsUsing());
    }
}
