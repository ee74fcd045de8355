using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.XR;
using Valve.VR;
using Xunit;

/// <summary>Doors and furniture (V21), ghost openings (V22), player placement (V23) and the headset status scenes (V25),
/// run through the host's viewer scene and its registered scenes.</summary>
public class DoorsPlayerTests
{
    static void Click(string name) { Engine.Find<Button>(name).OnPointerClick(new PointerEventData(EventSystem.current)); }
    static string Text(string name) { return Engine.Find<Text>(name).text; }
    static bool Active(string name) { return GameObject.Find(name) != null; }
    static void Near(Vector3 expected, Vector3 actual) { Assert.True(Vector3.Distance(expected, actual) < 1e-3f, expected + " != " + actual); }

    [Fact]
    public void V21_a_furniture_animation_settles_on_its_last_frame_once_past_98_percent_and_a_use_meanwhile_is_ignored()
    {
        Engine.Fresh("viewer");
        var sideboard = Engine.Find<S_ZENRILIO_MEUBLE_ANIMATION>("Buffet");
        var animation = sideboard.animationParent;
        PlayerLoop.Step(0.02f);
        sideboard.StartUsing(null);
        PlayerLoop.Step(0.02f);
        Assert.True(animation.IsPlaying("Open") && sideboard.IsMoving);
        sideboard.StartUsing(null);
        PlayerLoop.Step(1.2f);
        Assert.True(animation.isPlaying);
        PlayerLoop.Step(0.28f);
        Assert.Equal(1f, animation["Open"].normalizedTime);
        Assert.False(animation.isPlaying || sideboard.IsMoving);
        PlayerLoop.Step(0.02f);
        Assert.False(animation.isPlaying);

        sideboard.StartUsing(null);
        PlayerLoop.Step(0.02f);
        Assert.True(animation.IsPlaying("Close"));
        PlayerLoop.Step(1.49f);
        Assert.Equal((1f, false), (animation["Close"].normalizedTime, animation.isPlaying));
    }

    [Fact]
    public void V23_the_player_turns_about_the_eyes_its_height_follows_the_slider_and_the_menu_and_light_follow_the_head()
    {
        Engine.Fresh("viewer");
        var rig = GameObject.Find("[VRTK_SDKManager]");
        var cameraRig = rig.transform.Find("CameraRig");
        var eye = cameraRig.Find("Camera (eye)");
        eye.localPosition = new Vector3(1f, 1.6f, 0f);
        PlayerLoop.Advance(0.1f);
        Assert.Null(GameObject.Find("VRMenu").transform.parent);

        Click("RotateRight");
        Click("RotateRight");
        Assert.Equal(90f, cameraRig.eulerAngles.y, 3);
        Near(new Vector3(1f, 0f, 1f), cameraRig.position);
        Near(new Vector3(1f, 1.6f, 0f), eye.position);

        Engine.Find<Slider>("PlayerHeightSlider").value = -12f;
        Assert.Equal(-0.12f, cameraRig.position.y, 4);
        Assert.Equal("-12 cm", Text("PlayerHeightValue"));
        Engine.Find<Slider>("PlayerHeightSlider").value = 20f;
        Assert.Equal("+ 20 cm", Text("PlayerHeightValue"));

        PlayerLoop.Advance(10f);
        var menu = GameObject.Find("VRMenu").transform;
        Near(eye.position, menu.position);
        Assert.Equal(90f, menu.eulerAngles.y, 0);
        Near(eye.position, GameObject.Find("PlayerLight").transform.position);

        // The rig is kept when the viewer's scene loads again, and its controls are joined to the new panel.
        SceneManager.LoadScene(0);
        PlayerLoop.Advance(0.1f);
        Assert.Single(Array.FindAll(Resources.FindObjectsOfTypeAll<S_ZENRILIO_PERSISTANT_PLAYER>(), p => p != null));
        Engine.Find<Slider>("PlayerHeightSlider").value = 5f;
        Assert.Equal(("+ 5 cm", 0.05f), (Text("PlayerHeightValue"), cameraRig.position.y));
    }

    [Fact]
    public void V25_the_headset_check_shows_no_device_its_buttons_load_the_scenes_and_the_initialisation_stops_where_this_machine_does()
    {
        Engine.Fresh("viewer");
        Click("HeadsetCheckButton");
        PlayerLoop.Advance(1.1f);
        Assert.Equal("Instant-VR_HeadsetCheck", SceneManager.GetActiveScene().name);
        Assert.Equal((960, 540), (Screen.width, Screen.height));
        var status = Engine.Find<S_ZENRILIO_GET_VIVE_STATUS>("S_ZENRILIO_GET_VIVE_STATUS");
        Assert.False(status.isHeadsetConnected || status.isHeadsetDetected || status.isFirstLightHouseDetected
            || status.isSecondLightHouseDetected || status.isLeftControllerDetected || status.isRightControllerDetected);
        Assert.Equal("isPresent : False --- loaded Device Name :  --- is device active : False --- is headset detected : False"
            + " --- is left controller detected : False --- is right controller detected : False", Text("DebugText"));
        Assert.Equal(new[] { "HeadsetNotConnected", "ControllerNotDetected", "ControllerNotDetected" },
            Array.ConvertAll(new[] { "HeadsetIcon", "LeftControllerIcon", "RightControllerIcon" }, n => Engine.Find<Image>(n).sprite.name));

        Click("HeadsetInitialisation");
        var logs = new List<string>();
        Application.LogCallback log = (m, s, t) => logs.Add(t + " " + m);
        Application.logMessageReceived += log;
        try
        {
            PlayerLoop.Advance(0.5f);
            Assert.Equal("Instant-VR_HeadsetInitialisation", SceneManager.GetActiveScene().name);
            Assert.True(Active("Panel3"));
            Assert.False(Active("Panel0") || Active("Panel4") || Active("Panel5"));
            Assert.Contains(logs, l => l.StartsWith("Exception") && l.Contains("user32.dll"));
            Click("StartSteamVR");
            Assert.Contains("Error Failed to start process: ", logs[logs.Count - 1]);
            Click("EnableVR");
            PlayerLoop.Advance(0.1f);
            Assert.Equal(("", false), (XRSettings.loadedDeviceName, XRSettings.enabled));
            Assert.Equal("XRSettings.enabled : False - XRSettings.loadedDeviceName : ", Text("DebugText"));
        }
        finally { Application.logMessageReceived -= log; }

        Click("HeadsetCheck");
        PlayerLoop.Advance(0.1f);
        Assert.Equal("Instant-VR_HeadsetCheck", SceneManager.GetActiveScene().name);
        Click("StartInstantVR");
        PlayerLoop.Advance(0.1f);
        Assert.Equal(("Instant-VR", 1920, true), (SceneManager.GetActiveScene().name, Screen.width, Screen.fullScreen));
    }
}
