using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using VRMLImporter.Core;
using VRMLImporter.UI;
using Xunit;

public class VrmlTests
{
    /// <summary>Game seconds to wait for the parse, which runs on a worker in real time: about half a minute at most.</summary>
    const float Patience = 600f;

    /// <summary>A Transform with two Shapes sharing a Material and a point list (DEF/USE), a PointLight and a DirectionalLight.</summary>
    const string Kitchen = @"#VRML V2.0 utf8
# two shapes sharing one appearance and one point list
PointLight { location 1 2 3 color 1 0.5 0 intensity 0.8 radius 7 }
DirectionalLight { direction 0 -0.6 0.8 color 0 0 1 intensity 0.5 }
DEF Cabinet Transform {
  translation 1 0 2
  children [
    Shape {
      appearance DEF Wood Appearance { material Material { diffuseColor 0.6 0.4 0.2 shininess 0.5 } }
      geometry IndexedFaceSet { coord DEF Pts Coordinate { point [ 0 0 0, 2 0 0, 2 1 0, 0 1 0 ] } coordIndex [ 0 1 2 3 -1 ] }
    }
    Shape { appearance USE Wood geometry IndexedFaceSet { coord USE Pts coordIndex [ 0 1 2 -1 ] } }
  ]
}";

    /// <summary>Imports the text as callers do (Manager.Instance.TryParse, then wait for Parsing to drop) and returns "Root".</summary>
    static GameObject Import(string text)
    {
        string dir = Path.Combine(Engine.Fresh(), "wrl");
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "project.wrl"), text);
        new GameObject("VRML Manager").AddComponent<Manager>();
        Manager.Instance.TryParse(Path.Combine(dir, "project.wrl"), dir);
        Thread.Sleep(200);
        // The end of the parse waits for the loop's thread: nothing is built until a frame runs (unless the worker was
        // done before the importer awaited it).
        if (Manager.Instance.Parsing) Assert.Null(GameObject.Find("Root"));
        Assert.True(PlayerLoop.StepUntil(() => !Manager.Instance.Parsing, Patience));
        return GameObject.Find("Root");
    }

    /// <summary>The viewer's scene, the text written as a .wrl in the root and its path given to the file dialog.</summary>
    static S_ZENRILIO_VRML_IMPORTER Viewer(string fileName, string text)
    {
        string root = Engine.Fresh("viewer");
        string path = Path.Combine(root, "Projets", fileName);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, text);
        Console.SetIn(new StringReader(path + "\n"));
        PlayerLoop.Step(0.02f);
        return Engine.Find<S_ZENRILIO_VRML_IMPORTER>("S_ZENRILIO_VRML_IMPORTER");
    }

    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + ", got " + actual);
    }

    [Fact]
    public void OpenVrml_imports_the_chosen_wrl_into_the_viewer()
    {
        // A glazing whose PNG texture has alpha: the texture loads as ARGB32, so the cutout shader and then its Standard mode.
        var importer = Viewer("Cuisine.wrl", Kitchen + @"
DEF Vitrage Transform { children [ Shape { appearance Appearance { material Material { diffuseColor 0.8 0.9 1 }
  texture ImageTexture { url ""vitre.png"" } } geometry IndexedFaceSet { coord USE Pts coordIndex [ 0 1 2 -1 ] } } ] }");
        File.WriteAllBytes(Path.Combine(Application.Root, "Projets", "vitre.png"), new Texture2D(2, 2).EncodeToPNG());
        // The file is read while another program holds it open for reading.
        using (File.OpenRead(Path.Combine(Application.Root, "Projets", "Cuisine.wrl"))) importer.openVrml();
        Assert.True(importer.isLoading);
        Assert.False(importer.menuUI.activeSelf);
        PlayerLoop.Advance(0.5f);
        Assert.StartsWith("Chargement en cours. Merci de patienter ... ", importer.loadingTimeTxt.text);
        Assert.True(PlayerLoop.StepUntil(() => importer.projectIsImported, Patience));

        Assert.False(importer.isLoading);
        Assert.Equal("Cuisine", S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_NAME);
        Assert.Equal("WinnerDesignVRML", S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_TYPE);
        var project = importer.loadedProject;
        Assert.NotNull(project.transform.Find("Lights/PointLight").GetComponent<Light>());
        var sun = project.transform.Find("Lights/DirectionalLight").GetComponent<Light>();
        Assert.Equal((LightType.Directional, new Color(0f, 0f, 1f), 0.5f, true), (sun.type, sun.color, sun.intensity, sun.transform.forward == new Vector3(0f, -0.6f, -0.8f)));
        var shape = project.transform.Find("Transforms/Cabinet").GetChild(0).gameObject;
        // The legacy specular material becomes Standard, opaque, its smoothness 0.01 * 80^shininess.
        var wood = shape.GetComponent<Renderer>().sharedMaterial;
        Assert.Equal("Standard", wood.shader.name);
        Assert.Equal(0f, wood.GetFloat("_Mode"));
        Assert.Equal(0.01f * Mathf.Pow(80f, 0.5f), wood.GetFloat("_Glossiness"), 4);
        Assert.Equal(ShadowCastingMode.On, shape.GetComponent<Renderer>().shadowCastingMode);
        Assert.Equal(1f, project.transform.Find("Transforms/Vitrage").GetChild(0).GetComponent<Renderer>().sharedMaterial.GetFloat("_Mode"));
        Assert.NotNull(shape.GetComponent<MeshCollider>());
        Assert.NotNull(shape.GetComponent<S_ZENRILIO_ADD_TO_RUNTIME_NAVMESH>());
        Assert.Null(GameObject.Find("Root_Inverted"));
        // The player stands at the middle of the model's bounds (the root's origin included), under it the floor.
        Near(new Vector3(1.5f, 0f, -1f), GameObject.Find("[VRTK_SDKManager]").transform.position);
        Assert.NotNull(GameObject.Find("virtualFloor"));
        Assert.Equal("Cuisine", Engine.Find<S_ZENRILIO_STATS>("S_ZENRILIO_STATS").currentProjectName);

        importer.loadNewVrml();
        PlayerLoop.Step(0.02f);
        Assert.Null(GameObject.Find("Root"));
        Assert.False(importer.projectLoaded);
    }

    [Fact]
    public void InnoPlus_project_gets_an_inverted_copy_and_a_probe_on_each_mirror()
    {
        string cwd = Directory.GetCurrentDirectory();
        var importer = Viewer("Salle de bain.wrl", @"#VRML V2.0 utf8
Transform { children [
  Shape { appearance Appearance { material Material { diffuseColor 0.956863 0.956863 1 shininess 1 } }
    geometry IndexedFaceSet { coord Coordinate { point [ 0 0 0, 1.2 0 0, 1.2 0.8 0 ] } coordIndex [ 0 1 2 -1 ] } }
  Shape { appearance Appearance { material Material { diffuseColor 0.5 0.5 0.5 transparency 0.5 } }
    geometry IndexedFaceSet { coord Coordinate { point [ 0 0 1, 1 0 1, 1 1 1 ] } coordIndex [ 0 1 2 -1 ] } }
  Shape { appearance Appearance { material Material { diffuseColor 0.8 0.8 0.8 } texture ImageTexture { url ""mur.png"" } }
    geometry IndexedFaceSet { coord Coordinate { point [ 0 0 2, 1 0 2, 1 1 2 ] } coordIndex [ 0 1 2 -1 ] } }
  Shape { appearance Appearance { material Material { diffuseColor 0.5 0.5 0.5 transparency 0.15 } }
    geometry IndexedFaceSet { coord Coordinate { point [ 0 0 3, 1 0 3, 1 1 3 ] } coordIndex [ 0 1 2 -1 ] } }
] }");
        File.WriteAllBytes(Path.Combine(Application.Root, "Projets", "mur.png"), new Texture2D(2, 2).EncodeToPNG());
        // The accents clean-up moves the file through the fixed "C:/ZENRILIO_Temp/", here relative to the working folder.
        Directory.SetCurrentDirectory(Path.GetDirectoryName(Application.dataPath));
        try
        {
            importer.openVrmlInnoPlus();
            Assert.True(PlayerLoop.StepUntil(() => importer.projectIsImported, Patience));
            PlayerLoop.Step(0.02f);
        }
        finally
        {
            Directory.SetCurrentDirectory(cwd);
        }
        Assert.Equal("InnoPlusVRML", S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_TYPE);
        var shapes = importer.loadedProject.GetComponentsInChildren<MeshFilter>();
        var mirror = shapes[0].gameObject;
        Assert.Equal(1f, mirror.GetComponent<Renderer>().sharedMaterial.GetFloat("_Metallic"));
        var probe = mirror.transform.Find("Mirror reflection probe").GetComponent<ReflectionProbe>();
        Assert.NotNull(probe.GetComponent<S_ZENRILIO_MIRROR_REFLECTION_PROBE_MANAGER>());
        Assert.Equal(ReflectionProbeRefreshMode.ViaScripting, probe.refreshMode);
        // A cube twice the mirror's largest edge, at the centre of its bounds; the mirror keeps a collider of its own.
        Near(new Vector3(2.4f, 2.4f, 2.4f), probe.size);
        Near(new Vector3(0.6f, 0.4f, 0f), probe.transform.position);
        Assert.Equal(2, mirror.GetComponents<MeshCollider>().Length);
        Assert.Null(shapes[1].transform.Find("Mirror reflection probe"));
        // A transparent part of fewer than 100 triangles: alpha 0.5 cut to a fifth, the standard shader in fade mode.
        var glass = shapes[1].GetComponent<Renderer>().sharedMaterial;
        Assert.Equal(3f, glass.GetFloat("_Mode"));
        Assert.Equal(0.1f, glass.color.a, 4);
        // The alpha checks read the alpha with a decimal comma: a PNG-textured wall of alpha 1 ends opaque, and a mirror
        // strip (transparency 0.15 as its alpha, cut to 0.03) gets 0.9, then the window sash's opaque mode.
        Material wall = shapes[2].GetComponent<Renderer>().sharedMaterial, strip = shapes[3].GetComponent<Renderer>().sharedMaterial;
        Assert.Equal((0f, -1, 0.9f, 0f), (wall.GetFloat("_Mode"), wall.renderQueue, (float)Math.Round(strip.color.a, 4), strip.GetFloat("_Mode")));

        // The inverted copy: the same tree, each face turned the other way.
        var inverted = GameObject.Find("Root_Inverted").GetComponentsInChildren<MeshFilter>();
        Assert.Equal(shapes.Length, inverted.Length);
        int[] face = shapes[0].sharedMesh.triangles, turned = inverted[0].mesh.triangles;
        Assert.Equal(new[] { face[1], face[0], face[2] }, turned);
    }

    [Fact]
    public void File_list_shows_folders_and_wrl_files_goes_into_a_folder_and_imports_the_chosen_file()
    {
        // The host's home is the root folder: the list starts in the sample folder of its desktop.
        OpenFile.importPath = "";
        string samples = Path.Combine(Engine.Fresh("viewer"), "Desktop", "Samples VRML files");
        Directory.CreateDirectory(Path.Combine(samples, "Projets"));
        File.WriteAllText(Path.Combine(samples, "Cuisine.wrl"), Kitchen);
        File.WriteAllText(Path.Combine(samples, "notes.txt"), "");
        File.WriteAllText(Path.Combine(samples, "Projets", "Salle de bain.wrl"), Kitchen);
        GameObject.Find("Canvas/VrmlFilesButton").GetComponent<Button>().OnPointerClick(null);
        var content = GameObject.Find("Canvas/VrmlFileList/Files/Content").transform;
        Assert.Equal(2, content.childCount);
        Assert.Equal("Projets", content.GetChild(0).GetComponent<DirectoryButton>().DirectoryName.text);
        Assert.Equal("Cuisine.wrl", content.GetChild(1).GetComponent<ImportItemButton>().FileName.text);

        content.GetChild(0).GetComponent<DirectoryButton>().GoToDirectory();
        PlayerLoop.Step(0.02f);
        Assert.Equal(Path.Combine(samples, "Projets") + Path.DirectorySeparatorChar, OpenFile.importPath);
        Assert.Equal(1, content.childCount);
        var item = content.GetChild(0).GetComponent<ImportItemButton>();
        Assert.Equal("Salle de bain.wrl", item.FileName.text);

        item.ImportModel();
        Assert.True(PlayerLoop.StepUntil(() => !Manager.Instance.Parsing, Patience));
        Assert.Equal(2, GameObject.Find("Root").GetComponentsInChildren<MeshFilter>().Length);
        // The result view shows a text without its curly braces.
        OpenFile.Instance.ShowResult("{ Transform }");
        Assert.Equal(" Transform ", GameObject.Find("Canvas/VrmlFileList/Results/Content").GetComponentInChildren<ResultField>().GetComponentInChildren<Text>().text);
        GameObject.Find("Canvas/VrmlFileList/Up").GetComponent<Button>().OnPointerClick(null);
        Assert.Equal(samples + Path.DirectorySeparatorChar, OpenFile.importPath);
        // A folder typed in the path field that does not exist: the list opened again shows the sample folder.
        GameObject.Find("Canvas/VrmlFileList/Path").GetComponent<InputField>().text = Path.Combine(samples, "Absent");
        GameObject.Find("Canvas/VrmlFileList").SetActive(false);
        GameObject.Find("Canvas/VrmlFilesButton").GetComponent<Button>().OnPointerClick(null);
        Assert.Equal(samples + Path.DirectorySeparatorChar, OpenFile.importPath);
    }

    [Fact]
    public void Transform_with_shapes_material_and_light_gives_a_tree_that_shares_DEF_USE_nodes()
    {
        var root = Import(Kitchen + "\nSpotLight { cutOffAngle 0.5 direction 0 -1 0 }");
        Assert.NotNull(root);
        // VRML's cut-off is half the cone, Unity's spot angle the whole of it; the spot shines along its direction.
        var spot = root.transform.Find("Lights/SpotLight").GetComponent<Light>();
        Assert.Equal(2f * 0.5f * Mathf.Rad2Deg, spot.spotAngle, 3);
        Near(Vector3.down, spot.transform.forward);
        var light = root.transform.Find("Lights/PointLight").GetComponent<Light>();
        Assert.Equal(LightType.Point, light.type);
        Assert.Equal(new Color(1f, 0.5f, 0f), light.color);
        Assert.Equal(0.8f, light.intensity);
        Assert.Equal(7f, light.range);
        Near(new Vector3(1, 2, -3), light.transform.position);

        var cabinet = root.transform.Find("Transforms/Cabinet");
        Near(new Vector3(1, 0, -2), cabinet.position);
        Assert.Equal(2, cabinet.childCount);
        var quad = cabinet.GetChild(0).GetComponent<MeshFilter>().sharedMesh;
        var tri = cabinet.GetChild(1).GetComponent<MeshFilter>().sharedMesh;
        Assert.Equal(4, quad.vertexCount);
        Assert.Equal(6, quad.triangles.Length);
        Assert.Equal(3, tri.vertexCount);
        // No texture coordinates in the file: planar ones from the vertices, here x and y.
        Assert.Equal(new List<Vector2> { new Vector2(0, 0), new Vector2(2, 0), new Vector2(2, 1), new Vector2(0, 1) }, new List<Vector2>(quad.uv));
        var m1 = cabinet.GetChild(0).GetComponent<MeshRenderer>().sharedMaterial;
        Assert.Same(m1, cabinet.GetChild(1).GetComponent<MeshRenderer>().sharedMaterial);
        Assert.Equal("Wood", m1.name);
        Assert.Equal("Legacy Shaders/Specular", m1.shader.name);
        Assert.Equal(new Color(0.6f, 0.4f, 0.2f), m1.color);
        Assert.Equal(0.5f, m1.GetFloat("_Shininess"));
    }

    [Fact]
    public void Nested_transform_puts_the_child_mesh_at_the_combined_position()
    {
        var root = Import(@"#VRML V2.0 utf8
Transform { translation 1 0 2 rotation 0 1 0 1.5707963
  children Transform { translation 0 3 1
    children Shape { geometry IndexedFaceSet { coord Coordinate { point [ 0 0 0, 1 0 0, 0 1 0 ] } coordIndex [ 0 1 2 -1 ] } } } }
Transform { rotation 1 1 0 3.1415927
  children Transform { translation 1 0 0
    children Shape { geometry IndexedFaceSet { coord Coordinate { point [ 0 0 0, 1 0 0, 0 1 0, 0 0 1 ] } coordIndex [ 0 1 2 -1 0 2 3 ] } } } }");
        var shapes = root.GetComponentsInChildren<MeshFilter>();
        var shape = shapes[0].transform;
        Assert.Equal("Transforms", shape.parent.parent.parent.name);
        // Inner (0, 3, -1) turned by Euler (0, -90, 0) is (1, 3, 0); plus the outer (1, 0, -2).
        Near(new Vector3(2, 3, -2), shape.position);
        // A half turn about the diagonal axis (1, 1, 0) takes (1, 0, 0) to (0, 1, 0); the last face needs no closing -1.
        Near(new Vector3(0, 1, 0), shapes[1].transform.position);
        Assert.Equal(6, shapes[1].sharedMesh.triangles.Length);
    }

    [Fact]
    public void Comments_end_at_the_line_end_and_a_hash_inside_a_string_is_text()
    {
        var root = Import(@"#VRML V2.0 utf8
Anchor { description ""Porte #1"" # the anchor is named by its description
  children Shape { geometry IndexedFaceSet {
    coord Coordinate { point [ 0 0 0, # first point
      1 0 0, 0 1 0 # Shape { } in a comment is nothing
    ] } coordIndex [ 0 1 2 -1 ] } } }");
        var anchor = root.transform.Find("Transforms/Porte #1");
        Assert.Equal(1, anchor.childCount);
        Assert.Equal(3, anchor.GetComponentInChildren<MeshFilter>().sharedMesh.vertexCount);
    }

    [Fact]
    public void Broken_file_takes_the_error_path_shows_why_and_frees_the_importer()
    {
        var errors = new List<string>();
        Application.LogCallback log = (text, stack, type) => { if (type == LogType.Error) errors.Add(text); };
        var importer = Viewer("Cassé.wrl", "#VRML V2.0 utf8\nTransform { children [ Shape { geometry IndexedFaceSet { coordIndex [ 0 1 2 -1 ] } ] }");
        Application.logMessageReceived += log;
        try
        {
            importer.openVrml();
            Assert.True(PlayerLoop.StepUntil(() => !Manager.Instance.Parsing, Patience));
        }
        finally
        {
            Application.logMessageReceived -= log;
        }
        Assert.Contains("Broken file", errors);
        Assert.False(importer.isLoading);
        Assert.StartsWith("Erreur lors du chargement du fichier.", importer.loadingTimeTxt.text);
        Assert.Null(GameObject.Find("Root"));
        // The poll that ends a loading leaves the error shown.
        PlayerLoop.Advance(3f);
        Assert.True(importer.loadingGo.activeSelf);
    }
}
