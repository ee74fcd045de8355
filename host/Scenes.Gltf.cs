// The engine's part for the glTF projects: the cloud project list with its load-button prefab, the glTF / normal
// scale switch with the controllers' pointers and the objects that follow it, built as the editor would have saved them.
using TMPro;
using UnityEngine;
using VRTK;

public static partial class Scenes
{
    /// <summary>Called after ViewerImport: the controllers, light and rig are shared, made here only when missing.</summary>
    static void ViewerGltf()
    {
        var canvas = Have("Canvas", Have("UI").transform).transform;

        // The cloud list: its window (list content, no-project text, the cloud page's URL, a close button) and its open button.
        var cloud = Ui("CloudProjects", canvas);
        var window = Ui("Window", cloud.transform, 400f);
        var content = Ui("Content", window.transform, 300f);
        var noProject = Label("NoProjectText", window.transform, "Aucun projet dans le cloud pour cette licence");
        var url = Add<TextMeshProUGUI>(Ui("CloudUrl", window.transform));
        var list = Add<S_ZENRILIO_CloudProjects>(cloud, c =>
        {
            c.cloudProjectsUi = window; c.contentUi = content; c.noProjectText = noProject.gameObject; c.cloudUrlUiText = url;
            c.BtnLoadCloudProjectPrefab = Resources.Load("BtnLoadCloudProject") as GameObject;
        });
        UiButton("Close", window.transform, "Fermer", list.hideCloudUi);
        UiButton("CloudProjectsButton", canvas, "Projets cloud", list.showCloudUi);

        // The scale switch: the player's light, both controllers' bezier pointers (their cursors are found by name) and
        // the rig that grows with the glTF scale.
        GameObject Controller(string name)
        {
            var controller = Have(name);
            if (controller.GetComponent<VRTK_BezierPointerRenderer>() == null)
            {
                var bezier = Add<VRTK_BezierPointerRenderer>(controller);
                Add<VRTK_Pointer>(controller, p => p.pointerRenderer = bezier);
            }
            return controller;
        }
        var light = Have("PlayerLight");
        if (light.GetComponent<Light>() == null) Add<Light>(light, l => l.type = LightType.Point);
        var manager = Add<S_ZENRILIO_SCALE_FOR_GLTF_MANAGER>(Make("S_ZENRILIO_SCALE_FOR_GLTF_MANAGER"), m =>
        {
            m.playerLight = light; m.leftControllerScripts = Controller("LeftController"); m.rightControllerScripts = Controller("RightController");
        });
        Add<S_ZENRILIO_SCALE_FOR_GLTF>(Have("[VRTK_SDKManager]"));
        var scale = Ui("GltfScale", canvas);
        UiButton("GltfScaleButton", scale.transform, "Echelle glTF", manager.allObjectGltfScale);
        UiButton("NormalScaleButton", scale.transform, "Echelle normale", manager.allObjectNormalScale);
    }
}
