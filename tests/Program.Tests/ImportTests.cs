using System;
using System.IO;
using System.Linq;
using SimpleSQL;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The model imports from the menu of the host's viewer scene, on small model files made here; the file dialog
/// reads its path from standard input.</summary>
public class ImportTests
{
    /// <summary>
    /// Effect values this model carries into the material, as asserted below: shininess 59.5 gives
    /// _Glossiness 0.0595, and the extra scaleX 0.5 and scaleY 0.25 give a texture scale of (0.5,
    /// -0.25), with Y's sign flipped.
    /// </summary>
    const string Dae = @"<?xml version=""1.0""?>
<COLLADA xmlns=""http://www.collada.org/2005/11/COLLADASchema"" version=""1.4.1"">
 <library_effects>
  <effect id=""Oak"">
   <profile_COMMON><technique sid=""common""><phong><diffuse><color>0.6 0.4 0.2 1</color></diffuse>
    <shininess>
     <float sid=""shininess"">59.5</float>
    </shininess>
   </phong></technique>
   <extra><technique profile=""2020"">
    <scaleX>0.5</scaleX>
    <scaleY>0.25</scaleY>
   </technique></extra></profile_COMMON>
  </effect>
  <effect id=""Glass"">
   <profile_COMMON><technique sid=""common""><phong><diffuse><color>0.8 0.9 1 1</color></diffuse>
    <transparency><float>0.5</float></transparency></phong></technique></profile_COMMON>
  </effect>
 </library_effects>
 <library_materials>
  <material id=""Oak-material"" name=""Oak""><instance_effect url=""#Oak""/></material>
  <material id=""Glass-material"" name=""Glass""><instance_effect url=""#Glass""/></material>
 </library_materials>
 <library_geometries>
  <geometry id=""quad"" name=""quad""><mesh>
   <source id=""pos""><float_array id=""pos-array"" count=""12"">0 0 0 100 0 0 100 80 0 0 80 0</float_array>
    <technique_common><accessor source=""#pos-array"" count=""4"" stride=""3""/></technique_common></source>
   <vertices id=""vtx""><input semantic=""POSITION"" source=""#pos""/></vertices>
   <triangles material=""m"" count=""2""><input semantic=""VERTEX"" source=""#vtx"" offset=""0""/><p>0 1 2 0 2 3</p></triangles>
  </mesh></geometry>
 </library_geometries>
 <library_visual_scenes><visual_scene id=""Scene"">
  <node name=""Sol""><instance_geometry url=""#quad""><bind_material><technique_common>
   <instance_material symbol=""m"" target=""#Oak-material""/></technique_common></bind_material></instance_geometry></node>
  <node name=""Plafond""><translate>0 0 96</translate><instance_geometry url=""#quad""><bind_material><technique_common>
   <instance_material symbol=""m"" target=""#Oak-material""/></technique_common></bind_material></instance_geometry></node>
  <node name=""Vitre""><translate>0 0 40</translate><scale>0.2 0.2 0.2</scale><instance_geometry url=""#quad""><bind_material><technique_common>
   <instance_material symbol=""m"" target=""#Glass-material""/></technique_common></bind_material></instance_geometry></node>
 </visual_scene></library_visual_scenes>
 <scene><instance_visual_scene url=""#Scene""/></scene>
</COLLADA>";

    /// <summary>A fresh viewer; the model files are written in ROOT/models.</summary>
    static string Models(params (string name, string text)[] files)
    {
        string dir = Path.Combine(Engine.Fresh("viewer"), "models");
        Directory.CreateDirectory(dir);
        foreach (var f in files) File.WriteAllText(Path.Combine(dir, f.name), f.text);
        // Lets the fresh viewer scene run a moment before a menu handler is clicked.
        PlayerLoop.Advance(0.1f);
        return dir;
    }

    /// <summary>Clicks a handler of the import menu and answers the file dialog with the line.</summary>
    static void Open(string handler, string dialogLine)
    {
        // The dialog takes one line from standard input, so the newline ends the answer; an empty
        // line stands for a cancelled dialog.
        Console.SetIn(new StringReader(dialogLine + "\n"));
        HostClicks.Click("Menu:S_ZENRILIO_IVR_LOAD_3D_MODEL." + handler);
    }

    static S_ZENRILIO_IVR_IMPORT_3D_MODEL Imported()
    {
        S_ZENRILIO_IVR_IMPORT_3D_MODEL model = null;
        // Done only when the model is imported and neither it nor the AB manager is still
        // optimizing; materials are read only after that.
        Assert.True(PlayerLoop.StepUntil(() => (model = UnityEngine.Object.FindObjectOfType<S_ZENRILIO_IVR_IMPORT_3D_MODEL>()) != null
            && model.projectIsImported && !model.optimizing && !GameObject.Find("S_ZENRILIO_AB_MANAGER").GetComponent<S_ZENRILIO_AB_MANAGER>().optimizingFromAb, 20f));
        // A little more play, so that work started in the same frame as the import's end also
        // runs.
        PlayerLoop.Advance(0.2f);
        return model;
    }

    static Material Mat(S_ZENRILIO_IVR_IMPORT_3D_MODEL model, string part)
    {
        return model.importedModelOptimized.transform.Find(part).GetComponent<Renderer>().sharedMaterial;
    }

    [Fact]
    public void A_2020_Design_dae_is_imported_with_its_values_floor_player_centre_and_statistics()
    {
        string dir = Models(("Cuisine.dae", Dae), ("Salon.dae", Dae));
        Open("loadFrom2020DesignDAE", Path.Combine(dir, "Cuisine.dae"));
        var model = Imported();

        Assert.Equal("Cuisine", model.name);
        Assert.False(GameObject.Find("Menu"));
        Assert.False(GameObject.Find("Loading3DM"));
        Assert.Same(model.transform, model.importedModelOptimized.transform.parent);
        Assert.Equal("Cuisine_Optimized", model.importedModelOptimized.name);
        // The inverted copy is built but stays hidden until the view option turns it on.
        Assert.False(model.importedModelOptimizedInverted.activeSelf);
        Assert.NotNull(model.importedModelOptimizedInverted.transform.Find("Sol").GetComponent<ReverseNormalsScript>());
        Assert.NotNull(model.importedModelOptimized.transform.Find("Sol").GetComponent<MeshCollider>());
        Assert.Equal("Plafond", model.ceiling.name);
        Assert.Equal("Sol", model.floor.name);

        var oak = Mat(model, "Sol");
        Assert.Equal(0.0595f, oak.GetFloat("_Glossiness"), 4);
        // The Y scale comes out negated: 0.25 in the file, -0.25 on the material.
        Assert.Equal(new Vector2(0.5f, -0.25f), oak.mainTextureScale);
        var glass = Mat(model, "Vitre");
        Assert.Equal(0.101f, glass.color.a, 3);
        Assert.Equal(3f, glass.GetFloat("_Mode"));

        // 100 x 80 inches at 0.0254, turned Z-up to Y-up: the player stands at the floor's centre.
        var player = GameObject.Find("[VRTK_SDKManager]").transform.position;
        // Half of 100 is 50, and 50 × 0.0254 = 1.27; half of 80 is 40, and 40 × 0.0254 = 1.016.
        Assert.Equal(1.27f, player.x, 2);
        Assert.Equal(1.016f, player.z, 2);
        Assert.NotNull(GameObject.Find("virtualFloor"));
        var row = Engine.Find<SimpleSQLManager>("S_ZENRILIO_STATS").Query<Projects_stats_list>("SELECT * FROM projects").Single();
        Assert.Equal("Cuisine", row.projectName);
        Assert.Equal("2020_Design", row.projectExtension);
        // A second import while the first model is still loaded gets its own <name>_Optimized
        // object.
        Open("loadFrom2020DesignDAE", Path.Combine(dir, "Salon.dae"));
        Assert.True(PlayerLoop.StepUntil(() => GameObject.Find("Salon_Optimized") != null, 20f));
    }

    const string Obj = "mtllib Cuisine.mtl\nv 0 0 0\nv 400 0 0\nv 400 0 300\nv 0 0 300\nv 0 250 0\nv 100 250 0\n"
        + "g Sol\nusemtl m1USERBois\nf 1 4 3 2\ng Miroir\nusemtl MIRROR_Verre\nf 1 2 6 5\ng Plan\nusemtl USERMarbre\nf 1 2 6\n";
    const string Mtl = "newmtl m1USERBois\nKd 0.6 0.4 0.2\nNs 250.000\nmap_Ns Bois_gloss.png\nnewmtl MIRROR_Verre\nKd 0.9 0.9 0.9\nd 0.8\n"
        + "newmtl USERMarbre\nKd 1 1 1\n";

    [Fact]
    public void A_Priteza_obj_is_imported_with_its_mtl_values_and_user_textures()
    {
        string dir = Models(("Cuisine.obj", Obj), ("Cuisine.mtl", Mtl), ("Fusion.obj", Obj.Replace("Cuisine", "Fusion")), ("Fusion.mtl", Mtl));
        File.WriteAllBytes(Path.Combine(dir, "Cuisine_USERBois_254_508.jpg"), new Texture2D(4, 2).EncodeToJPG());
        File.WriteAllBytes(Path.Combine(dir, "Cuisine_USERMarbre_127_254.jpg"), new Texture2D(4, 2).EncodeToJPG());
        File.WriteAllBytes(Path.Combine(dir, "Cuisine.jpg"), new Texture2D(4, 2).EncodeToJPG());
        Open("loadFromPritezaPremium", Path.Combine(dir, "Cuisine.obj"));
        var model = Imported();

        // Priteza files are taken as centimetres, and the player x of 2 below is 400 / 2 × 0.01.
        Assert.Equal(new Vector3(0.01f, 0.01f, 0.01f), model.importedModelOptimized.transform.localScale);
        var wood = Mat(model, "Sol");
        // Ns 250 in the .mtl becomes glossiness 0.25.
        Assert.Equal(0.25f, wood.GetFloat("_Glossiness"));
        Assert.Equal(new Color(0.6f, 0.4f, 0.2f), wood.color);
        // The mirror is also transparent: its alpha is halved once, though the model and its inverted copy share it.
        var mirror = Mat(model, "Miroir");
        Assert.Equal(1f, mirror.GetFloat("_Metallic"));
        Assert.Equal(3f, mirror.GetFloat("_Mode"));
        Assert.Equal(0.4f, mirror.color.a, 3);
        Assert.NotNull(model.importedModelOptimized.transform.Find("Miroir/Mirror reflection probe").GetComponent<ReflectionProbe>());
        Assert.Equal(2f, GameObject.Find("[VRTK_SDKManager]").transform.position.x, 3);

        Open("loadFrom2020FusionOBJ", Path.Combine(dir, "Fusion.obj"));
        // The Fusion mirror's alpha falling below 1 marks the end of the second import's material
        // pass.
        Assert.True(PlayerLoop.StepUntil(() => GameObject.Find("Fusion/Fusion_Optimized/Miroir")?.GetComponent<Renderer>().sharedMaterial.color.a < 1f, 20f));
        // The second import's pass leaves the first model's mirror as it was.
        Assert.Equal(0.4f, mirror.color.a, 3);

        // The textures of USER materials come from the folder of the file that the Fusion sample loader opened.
        TriLib.Samples.S_ZENRILIO_IMPORT_FROM_2020_FUSION.loadedFilePath = Path.Combine(dir, "Cuisine.obj");
        TriLib.Samples.S_ZENRILIO_IMPORT_FROM_2020_FUSION.loadedFileName = "Cuisine.obj";
        // A name beginning with USER takes only its own jpg, not every picture of the folder.
        string error = null;
        // An exception raised during the texture update is logged, not thrown to the test, so the
        // log is watched for it.
        Application.LogCallback onLog = (message, stack, type) => { if (type == LogType.Exception) error = message; };
        Application.logMessageReceived += onLog;
        S_ZENRILIO_UPDATE_USER_TEXTURES_FROM_HDD.goUpdate();
        PlayerLoop.Advance(0.2f);
        Application.logMessageReceived -= onLog;
        Assert.Null(error);
        var floor = model.importedModelOptimized.transform.Find("Sol").GetComponent<Renderer>().material;
        // The floor's texture is not the 4 by 2 jpg written for it.
        Assert.Equal(1024, floor.mainTexture.height);
        Assert.Equal(new Vector2(0.1f, 0.05f), floor.mainTextureScale);
        Assert.Equal(Color.white, floor.color);
        // Halving the sizes in the file name doubles the scale: 254_508 gives (0.1, 0.05), 127_254
        // gives (0.2, 0.1).
        Assert.Equal(new Vector2(0.2f, 0.1f), model.importedModelOptimized.transform.Find("Plan").GetComponent<Renderer>().material.mainTextureScale);
    }

    const string Wrl = "#VRML V2.0 utf8\nShape { appearance Appearance { material DEF Matr1 Material {\nshininess 1\ntransparency 0\n} } }\n"
        + "Shape { appearance Appearance { material DEF Matr2 Material {\nshininess 0.3\ntransparency 0.5\n} } }\n";

    [Fact]
    public void A_Winner_Design_wrl_converted_earlier_imports_its_dae_with_the_wrl_material_values()
    {
        // With both the conversion script and the .dae beside the .wrl, the .dae is imported
        // straight away, with no new conversion.
        string dir = Models(("Projet.wrl", Wrl), ("Projet_convertionscript.ms", "quitMAX #noPrompt\n"),
            ("Projet.dae", Dae.Replace("Oak", "Matr1").Replace("Glass", "Matr2")));
        // Whole numbers in the .wrl are read, with its decimal dot whatever the machine's culture.
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("fr-FR");
        S_ZENRILIO_IVR_IMPORT_3D_MODEL model;
        try
        {
            Open("loadFromWinnerDesignDAE", Path.Combine(dir, "Projet.wrl"));
            model = Imported();
        }
        finally
        {
            // Restored even if the import fails, so later tests run under the machine's own
            // culture.
            System.Globalization.CultureInfo.CurrentCulture = culture;
        }

        Assert.Equal(Path.Combine(dir, "Projet.dae"), model.imported3DMFilePath);
        Assert.Equal("Projet_Optimized", model.importedModelOptimized.name);
        var opaque = Mat(model, "Sol");
        // Transparency 0 in the .wrl keeps the material opaque, while shininess 1 becomes
        // glossiness 0.65.
        Assert.Equal(0f, opaque.GetFloat("_Mode"));
        Assert.Equal(0.65f, opaque.GetFloat("_Glossiness"), 4);
        var glass = Mat(model, "Vitre");
        // Transparency 0.5 switches the material to a legacy transparent shader, and the .wrl
        // shininess 0.3 is kept as it stands.
        Assert.Equal("Legacy Shaders/Transparent/Specular", glass.shader.name);
        Assert.Equal(0.3f, glass.GetFloat("_Shininess"), 4);
    }

    [Fact]
    public void A_Winner_Design_wrl_converted_to_obj_is_imported_once_when_the_obj_is_ready()
    {
        string dir = Models(("Projet.wrl", Wrl));
        S_ZENRILIO_IVR_CFG.conversionMode = "polytrans";
        Open("loadFromWinnerDesignDAE", Path.Combine(dir, "Projet.wrl"));
        PlayerLoop.Advance(0.5f);
        // PolyTrans can't start here: its poll is begun as its start would, and its output appears.
        UnityEngine.Object.FindObjectOfType<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().InvokeRepeating("checkWrlToObjConvertionStatus", 2f, 5f);
        File.WriteAllText(Path.Combine(dir, "Projet.obj"), Obj.Replace("Cuisine", "Projet"));
        File.WriteAllText(Path.Combine(dir, "Projet.mtl"), Mtl);
        // FindObjectsOfTypeAll also counts objects that are inactive.
        Func<int> imports = () => Resources.FindObjectsOfTypeAll<GameObject>().Count(g => g.name == "Projet_Optimized");
        Assert.True(PlayerLoop.StepUntil(() => imports() > 0, 20f));
        // Two more polls would start a second import.
        PlayerLoop.StepUntil(() => imports() > 1, 12f);
        Assert.Equal(1, imports());
    }

    [Fact]
    public void The_view_options_switch_ceiling_floor_inverted_model_and_doors_per_model()
    {
        // The renamed node carries a door name, so the door buttons have a part to hide.
        string dir = Models(("Cuisine.dae", Dae.Replace("\"Vitre\"", "\"POUV1_Porte\"")));
        Open("loadFrom2020DesignDAE", Path.Combine(dir, "Cuisine.dae"));
        var model = Imported();

        HostClicks.Click("UI/Canvas/Settings/Ceiling:S_ZENRILIO_SHOW_OR_HIDE_CEILING.toggleCeiling");
        Assert.False(model.ceiling.activeSelf);
        HostClicks.Click("UI/Canvas/Settings/Floor:S_ZENRILIO_SHOW_OR_HIDE_FLOOR.toggleFloor");
        Assert.False(model.floor.activeSelf);
        // The status check brings the toggle in line with the hidden floor and leaves the floor hidden.
        HostClicks.Click("UI/Canvas/Settings/Floor:S_ZENRILIO_SHOW_OR_HIDE_FLOOR.checkFloorStatus");
        Assert.False(model.floor.activeSelf);
        Assert.False(Resources.FindObjectsOfTypeAll<S_ZENRILIO_SHOW_OR_HIDE_FLOOR>().Single().GetComponent<Toggle>().isOn);
        HostClicks.Click("S_ZENRILIO_SHOW_HIDE_INVERTED_MODEL:S_ZENRILIO_SHOW_HIDE_INVERTED_MODEL.toggleInvertedModelOn");
        Assert.True(model.importedModelOptimizedInverted.activeSelf);

        var doors = Engine.Find<S_ZENRILIO_FENDAZA_HIDE_DOORS>("S_ZENRILIO_FENDAZA_HIDE_DOORS");
        Assert.True(doors.fendazaDoorsButtons.activeSelf);
        HostClicks.Click("S_ZENRILIO_FENDAZA_HIDE_DOORS:S_ZENRILIO_FENDAZA_HIDE_DOORS.hideDoors");
        Assert.False(model.importedModelOptimized.transform.Find("POUV1_Porte").gameObject.activeSelf);
        Assert.True(doors.showDoorsButton.activeSelf);

        // The loaded-model list: one entry a model, whose options show and switch that model's ceiling.
        var list = Engine.Find<S_ZENRILIO_LOADED_3D_MODEL_UI>("LoadedM3D");
        list.findImportedModels();
        var entry = list.UIContainer.transform.GetChild(0);
        Assert.Equal("Cuisine", entry.Find("imported3DModelName").GetComponent<Text>().text);
        entry.GetComponent<S_ZENRILIO_LOADED_3D_MODEL_UI_FUNCTIONS>().openIndividualViewParameters();
        var options = Engine.Find<S_ZENRILIO_IVR_LOADED_3D_MODEL_UI_INDIVIDUAL_OPTIONS>("individualViewOptions");
        Assert.True(options.WindowUI.activeSelf);
        Assert.Equal("Affichage pour le projet : Cuisine", options.currentLoaded3DModelReferenceNameText.text);
        Assert.False(options.ceilingToggle.isOn);
        options.ceilingToggle.isOn = true;
        Assert.True(model.ceiling.activeSelf);
    }

    [Fact]
    public void A_new_project_removes_what_was_loaded_and_returns_to_the_menus()
    {
        string dir = Models(("Cuisine.dae", Dae), ("Bureau.dae", Dae));
        Open("loadFrom2020DesignDAE", Path.Combine(dir, "Cuisine.dae"));
        Imported();
        // Looked up among all objects because the settings may be inactive, then opened, so the
        // test can check that a new project closes it.
        var settings = Resources.FindObjectsOfTypeAll<S_ZENRILIO_LOAD_NEW_PROJECT>().Single().settings;
        settings.SetActive(true);

        HostClicks.Click("UI/Canvas/Settings/NewProject:S_ZENRILIO_LOAD_NEW_PROJECT.loadNewProject");
        PlayerLoop.Advance(0.1f);
        Assert.Null(UnityEngine.Object.FindObjectOfType<S_ZENRILIO_IVR_IMPORT_3D_MODEL>());
        Assert.Null(GameObject.Find("virtualFloor"));
        Assert.Null(GameObject.Find("Cuisine_Optimized"));
        Assert.True(GameObject.Find("Menu"));
        Assert.True(GameObject.Find("WaitingRoom"));
        Assert.False(settings.activeSelf);
        Open("loadFrom2020DesignDAE", Path.Combine(dir, "Bureau.dae"));
        Imported();
        // The main project name follows the latest import, not the first.
        Assert.Equal("Bureau", S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_NAME);
    }

    [Theory]
    [InlineData("loadFromSketchUp", 0.001f)]
    [InlineData("loadFromSketchUpM", 1f)]
    [InlineData("loadFromSketchUpCM", 0.01f)]
    [InlineData("loadFromSketchUpMM", 0.001f)]
    [InlineData("loadFromSketchUpFeet", 0.3048f)]
    [InlineData("loadFromSketchUpInches", 0.0254f)]
    public void Each_SketchUp_unit_variant_scales_the_model_to_metres(string handler, float scale)
    {
        string dir = Models(("Maison.obj", Obj.Replace("Cuisine", "Maison")), ("Maison.mtl", Mtl));
        Open(handler, Path.Combine(dir, "Maison.obj"));
        var model = Imported();
        Assert.Equal(scale, model.importedModelOptimized.transform.localScale.x);
        Assert.Equal(0.25f, Mat(model, "Sol").GetFloat("_Glossiness"));
        Assert.Equal(0.4f, Mat(model, "Miroir").color.a, 3);
        // The virtual floor is the model's 400-unit width in metres plus 4, since loadFromSketchUp
        // and MM both scale by 0.001.
        Assert.Equal(400f * scale, GameObject.Find("virtualFloor").transform.localScale.x - 4f, 3);
    }

    [Fact]
    public void A_cancelled_dialog_leaves_the_menu_as_it_was()
    {
        Models();
        Open("loadFrom2020DesignDAE", "");
        PlayerLoop.Advance(1f);
        Assert.True(GameObject.Find("Menu"));
        Assert.Null(UnityEngine.Object.FindObjectOfType<S_ZENRILIO_IVR_IMPORT_3D_MODEL>());
    }

    [Fact]
    public void A_broken_file_shows_the_loading_error_on_the_loading_screen()
    {
        // Truncated XML, so the loader fails partway through.
        string dir = Models(("Cuisine.dae", "<COLLADA><library_geometries>"));
        Open("loadFrom2020DesignDAE", Path.Combine(dir, "Cuisine.dae"));
        PlayerLoop.Advance(2f);
        var model = UnityEngine.Object.FindObjectOfType<S_ZENRILIO_IVR_IMPORT_3D_MODEL>();
        Assert.False(model.projectIsImported);
        Assert.True(GameObject.Find("Loading3DM"));
        Assert.StartsWith("Erreur lors du chargement du fichier", model.loadingM3DLoadingScreenTxt.text);
    }

    [Fact]
    public void A_wrl_never_converted_writes_the_3ds_Max_script_and_logs_that_3ds_Max_cannot_start()
    {
        string dir = Models(("Projet.wrl", Wrl));
        string error = null;
        Application.LogCallback onLog = (message, stack, type) => { if (type == LogType.Exception) error = message; };
        Application.logMessageReceived += onLog;
        try
        {
            Open("loadFromWinnerDesignDAE", Path.Combine(dir, "Projet.wrl"));
            PlayerLoop.Advance(1f);
        }
        finally { Application.logMessageReceived -= onLog; }
        Assert.NotNull(error);
        var script = File.ReadAllLines(Path.Combine(dir, "Projet_convertionscript.ms"));
        // The second line of the written script exports to the .dae next to the .wrl.
        Assert.Equal("ExportFile \"" + Path.Combine(dir, "Projet.dae") + "\" #noPrompt", script[1]);
        Assert.False(UnityEngine.Object.FindObjectOfType<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().projectIsImported);
    }
}
