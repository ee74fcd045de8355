/*
 * Runs the viewer's bundle features end to end: loading, updating, the material and object
 * browser, the showcase loader, the older bundle managers and the object replacers. Each test
 * writes small zipped bundles with this class's helpers, either into the app's ab folder or into a
 * server folder under DATA. It sets PROGRAM_SERVERS to a started servers process or to a port with
 * no listener, starts a scene and steps the player loop until the expected state appears. The log
 * handler is attached in the constructor and detached in Dispose. Dispose also clears
 * PROGRAM_SERVERS and stops the servers process, so no test inherits another's servers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The resource bundles: loading, updates, browser and showcase, in the host's viewer, on small bundles made here, against the server stand-in
/// started as a process on a free port (or a free port where nothing listens: the servers unreachable).</summary>
public class BundleJobsTests : IDisposable
{
    /// <summary>
    /// Working root returned by Engine.Fresh; the tests write model files under it. A later
    /// Engine.Fresh call does not change this field.
    /// </summary>
    readonly string root = Engine.Fresh();
    /// <summary>
    /// A per-instance folder, unique through the GUID, that the servers process serves from; only
    /// the updater test writes bundles into it, through Server.
    /// </summary>
    readonly string data = Path.Combine(Path.GetTempPath(), "viewer-tests", "servers-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Collects every logged message. The handler and every assertion that reads the list take its
    /// lock.
    /// </summary>
    readonly List<string> log = new List<string>();
    /// <summary>
    /// Null unless StartViewer was called with reachable set; Dispose checks for null before
    /// stopping it.
    /// </summary>
    Process servers;

    /// <summary>
    /// Subscribed for the lifetime of the test instance; Dispose removes it so handlers from
    /// finished tests don't pile up on the static event.
    /// </summary>
    public BundleJobsTests() { Application.logMessageReceived += Log; }
    void Log(string message, string stack, LogType type) { lock (log) log.Add(message); }

    /// <summary>
    /// xUnit calls this after each test, because each test runs on its own instance.
    /// </summary>
    public void Dispose()
    {
        Application.logMessageReceived -= Log;
        // Browser.Fetch reads this variable on every request, so it is cleared here to stop it
        // leaking into the next test.
        Environment.SetEnvironmentVariable("PROGRAM_SERVERS", null);
        // Kill is only attempted on a process that is still running; Dispose then runs whether or
        // not the process had already exited.
        if (servers != null && !servers.HasExited) servers.Kill();
        servers?.Dispose();
    }

    /// <summary>Starts stubs/Servers on DATA (or, unreachable, points at a free port), then loads the viewer scene.</summary>
    void StartViewer(bool reachable)
    {
        // Default address is a free port where nothing listens, which makes the servers
        // unreachable.
        string address = "http://127.0.0.1:" + Engine.FreePort();
        // When reachable, the out parameter replaces the unreachable default with the address of
        // the started process.
        if (reachable) servers = Engine.StartServers(data, out address);
        // Set before the scene starts, so requests made while it loads already go to this address.
        Environment.SetEnvironmentVariable("PROGRAM_SERVERS", address);
        Scenes.Start("viewer");
    }

    /// <summary>
    /// Builds a zip archive in memory from path and text pairs, with each text encoded as UTF-8
    /// without a byte order mark; no pairs gives an empty archive.
    /// </summary>
    static byte[] Zip(params (string path, string text)[] entries)
    {
        var memory = new MemoryStream();
        // leaveOpen is true because disposing the archive writes its central directory into the
        // stream, and the stream must stay usable for ToArray afterwards.
        using (var zip = new ZipArchive(memory, ZipArchiveMode.Create, true))
            foreach (var (path, text) in entries) using (var s = zip.CreateEntry(path).Open()) s.Write(Encoding.UTF8.GetBytes(text));
        // Read only after the using block has ended, so the bytes form a complete archive.
        return memory.ToArray();
    }
    /// <summary>Writes a bundle file with its .version and .manifest in the folder.</summary>
    static void Bundle(string folder, string name, string version, byte[] bundle)
    {
        // Creates the folder first, so tests can target folders that don't exist yet.
        Directory.CreateDirectory(folder);
        File.WriteAllBytes(Path.Combine(folder, name), bundle);
        // A null version writes only the bundle file, with no .version or .manifest beside it.
        if (version == null) return;
        File.WriteAllText(Path.Combine(folder, name + ".version"), version);
        // The manifest's CRC line repeats the version, e.g. version "4" gives a manifest ending in
        // "CRC: 4\n", which the updater test checks.
        File.WriteAllText(Path.Combine(folder, name + ".manifest"), "ManifestFileVersion: 0\nCRC: " + version + "\n");
    }
    /// <summary>
    /// The local bundle folder under the app's persistent data path.
    /// </summary>
    static string Ab { get { return Path.Combine(Application.persistentDataPath, "ab"); } }
    /// <summary>
    /// The folder under DATA where the updater test puts the server-side copies of the bundles.
    /// </summary>
    string Server { get { return Path.Combine(data, "updates.example", "ivr6", "ab"); } }
    /// <summary>
    /// Material text as JSON: the Standard shader and the given color string placed inside a JSON
    /// array.
    /// </summary>
    static string Mat(string color) { return "{\"shader\": \"Standard\", \"color\": [" + color + "]}"; }
    /// <summary>
    /// Two materials in separate folders, bois/Oak and metal/Inox, so a bundle made from them holds
    /// two material folders.
    /// </summary>
    static readonly byte[] Materials = Zip(("assets/ivr_assetbundles/tablet/materials/bois/Oak.mat", Mat("0.8, 0.6, 0.3")),
        ("assets/ivr_assetbundles/tablet/materials/metal/Inox.mat", Mat("0.7, 0.7, 0.75")));
    /// <summary>
    /// One prefab named Vitre, which matches the Vitre node of the Dae model below.
    /// </summary>
    static readonly byte[] Objects = Zip(("assets/ivr_assetbundles/tablet/objects/chaises/Vitre.prefab",
        "{\"name\": \"Vitre\", \"components\": [{\"type\": \"MeshRenderer\"}, {\"type\": \"Rigidbody\"}]}"));
    /// <summary>
    /// No value is cached: each access runs a new lookup, so after the viewer restarts it gives the
    /// manager of the new scene.
    /// </summary>
    static S_ZENRILIO_AB_MANAGER Manager { get { return Engine.Find<S_ZENRILIO_AB_MANAGER>("S_ZENRILIO_AB_MANAGER"); } }

    /// <summary>
    /// A COLLADA model with a 100 by 80 quad used by three nodes: Sol with material Oak, Plafond
    /// raised 96 with the user material m2_USERVerre, and Vitre raised 40 with Oak again.
    /// </summary>
    const string Dae = @"<?xml version=""1.0""?>
<COLLADA xmlns=""http://www.collada.org/2005/11/COLLADASchema"" version=""1.4.1"">
 <library_effects><effect id=""e""><profile_COMMON><technique sid=""common""><phong><diffuse><color>0.5 0.5 0.5 1</color></diffuse></phong></technique></profile_COMMON></effect></library_effects>
 <library_materials><material id=""oak"" name=""Oak""><instance_effect url=""#e""/></material>
  <material id=""user"" name=""m2_USERVerre""><instance_effect url=""#e""/></material></library_materials>
 <library_geometries><geometry id=""quad""><mesh>
  <source id=""pos""><float_array id=""pos-array"" count=""12"">0 0 0 100 0 0 100 80 0 0 80 0</float_array>
   <technique_common><accessor source=""#pos-array"" count=""4"" stride=""3""/></technique_common></source>
  <vertices id=""vtx""><input semantic=""POSITION"" source=""#pos""/></vertices>
  <triangles material=""m"" count=""2""><input semantic=""VERTEX"" source=""#vtx"" offset=""0""/><p>0 1 2 0 2 3</p></triangles>
 </mesh></geometry></library_geometries>
 <library_visual_scenes><visual_scene id=""Scene"">
  <node name=""Sol""><instance_geometry url=""#quad""><bind_material><technique_common><instance_material symbol=""m"" target=""#oak""/></technique_common></bind_material></instance_geometry></node>
  <node name=""Plafond""><translate>0 0 96</translate><instance_geometry url=""#quad""><bind_material><technique_common><instance_material symbol=""m"" target=""#user""/></technique_common></bind_material></instance_geometry></node>
  <node name=""Vitre""><translate>0 0 40</translate><instance_geometry url=""#quad""><bind_material><technique_common><instance_material symbol=""m"" target=""#oak""/></technique_common></bind_material></instance_geometry></node>
 </visual_scene></library_visual_scenes>
 <scene><instance_visual_scene url=""#Scene""/></scene>
</COLLADA>";

    /// <summary>
    /// Model import against local bundles: with the servers unreachable, the test expects the
    /// bundles to load, the imported model to be optimized from them, and the bundles to stay on
    /// disk after an update attempt.
    /// </summary>
    [Fact]
    public void The_bundles_load_and_optimize_an_imported_model_and_stay_when_the_servers_are_unreachable()
    {
        Bundle(Ab, "mat_bois", "3", Materials);
        Bundle(Ab, "obj_meubles", "2", Objects);
        string models = Path.Combine(root, "models");
        Directory.CreateDirectory(models);
        File.WriteAllText(Path.Combine(models, "Cuisine.dae"), Dae);
        File.WriteAllBytes(Path.Combine(models, "Cuisine_USERVerre_254_508.jpg"), new Texture2D(4, 2).EncodeToJPG());
        StartViewer(false);
        var manager = Manager;
        // Even with no server answering, the test expects updateAvailable to become true once the
        // check is finished.
        Assert.True(PlayerLoop.StepUntil(() => manager.allAssetBundleAreLoaded && manager.updateAvailable && !manager.lookingForUpdates, 20f));
        // Sorted by name so the assertion does not depend on the order in which the bundles
        // loaded.
        Assert.Equal(new[] { "mat_bois", "obj_meubles" }, manager.loadedAssetBundles.Select(b => b.name).OrderBy(n => n));
        Assert.Equal("Des mises à jour des matières sont disponibles !", manager.AbStatus);
        Assert.False(manager.loadingError);

        // The model path, followed by a newline, is queued on standard input for the load action
        // triggered by the next click to read.
        Console.SetIn(new StringReader(Path.Combine(models, "Cuisine.dae") + "\n"));
        HostClicks.Click("Menu:S_ZENRILIO_IVR_LOAD_3D_MODEL.loadFrom2020DesignDAE");
        S_ZENRILIO_IVR_IMPORT_3D_MODEL model = null;
        Assert.True(PlayerLoop.StepUntil(() => (model = UnityEngine.Object.FindObjectOfType<S_ZENRILIO_IVR_IMPORT_3D_MODEL>()) != null
            && model.projectIsImported && !model.optimizing && !manager.optimizingFromAb, 20f));
        // A short extra advance after optimization so that changes made on later frames are in
        // place before the assertions.
        PlayerLoop.Advance(0.2f);

        // The object named like an obj_ bundle asset is hidden in the model and its inverted copy.
        Assert.False(model.importedModelOptimized.transform.Find("Vitre").gameObject.activeSelf);
        // The inverted copy gets the same hiding as the optimized model.
        Assert.False(model.importedModelOptimizedInverted.transform.Find("Vitre").gameObject.activeSelf);
        // The material named like a mat bundle asset is the bundle's, its tiling scaled to inches for the .dae.
        var floor = model.importedModelOptimized.transform.Find("Sol").GetComponent<Renderer>().sharedMaterial;
        // The "(Clone)" suffix shows the floor has a copy of the bundle's Oak material, not the
        // one defined in the .dae.
        Assert.Equal("Oak(Clone)", floor.name);
        Assert.Equal(new Color(0.8f, 0.6f, 0.3f), floor.color);
        // 0.0254 on both axes is the inch scale the test expects for a .dae model.
        Assert.Equal(new Vector2(0.0254f, 0.0254f), floor.mainTextureScale);
        // The USER material takes the picture beside the model, tiled from its name.
        var ceiling = model.importedModelOptimized.transform.Find("Plafond").GetComponent<Renderer>().sharedMaterial;
        // The picture was encoded from a 4 by 2 texture, so a height of 2 shows that this file was
        // the one loaded.
        Assert.Equal(2, ceiling.mainTexture.height);
        Assert.Equal(new Vector2(0.1f, -0.05f), ceiling.mainTextureScale);
        Assert.Equal("Création des matières utilisateur (1)", manager.loadingDetails);
        // Two bundles with a .version and a .manifest each make 6 files, so the viewer wrote
        // nothing further into ab.
        Assert.Equal(6, Directory.GetFiles(Ab).Length);

        // The manager's own update, the servers unreachable, keeps the bundles and their versions.
        manager.updateAssetBundle();
        // The predicate is never true, so StepUntil runs the full 3 seconds; its result is
        // ignored.
        PlayerLoop.StepUntil(() => false, 3f);
        Assert.Equal(Materials, File.ReadAllBytes(Path.Combine(Ab, "mat_bois")));
        Assert.Equal("3", File.ReadAllText(Path.Combine(Ab, "mat_bois.version")));
    }

    /// <summary>
    /// The servers are reachable but DATA holds no bundles, so the resources list names none.
    /// </summary>
    [Fact]
    public void The_resources_list_answering_none_deletes_the_bundle_and_quits()
    {
        Bundle(Ab, "mat_bois", "3", Materials);
        StartViewer(true);
        // The local bundle has to be loaded first, so that an asset from it can be held before the
        // deletion.
        Assert.True(PlayerLoop.StepUntil(() => Manager.allAssetBundleAreLoaded, 5f));
        // A material is taken from the loaded bundle so the test can check afterwards that it was
        // destroyed.
        var oak = Manager.loadedAssetBundles[0].LoadAsset<Material>("oak");
        // Runs 20 seconds unconditionally, giving the update check time to finish and the quit to
        // be requested.
        PlayerLoop.StepUntil(() => false, 20f);
        Assert.True(PlayerLoop.QuitRequested);
        Assert.Empty(Directory.GetFiles(Ab));
        // Unity's overloaded == treats a destroyed object as null, so this shows the bundle's
        // assets were unloaded.
        Assert.True(oak == null);
    }

    /// <summary>
    /// A bundle that can't be read sets the loading error and stops all bundles from counting as
    /// loaded. An empty ab folder, with no versions, counts as up to date.
    /// </summary>
    [Fact]
    public void A_corrupt_bundle_is_a_loading_error_and_no_bundle_is_up_to_date()
    {
        // Neither bundle has a .version or .manifest written beside it.
        Bundle(Ab, "mat_bois", null, Materials);
        // Plain text where bundle data should be, so loading this bundle fails.
        Bundle(Ab, "mat_casse", null, Encoding.UTF8.GetBytes("pas un bundle"));
        StartViewer(false);
        var manager = Manager;
        // The count of 1 is the valid mat_bois bundle; the corrupt one is not counted.
        Assert.True(PlayerLoop.StepUntil(() => manager.loadingError && manager.assetBundleCount == 1, 5f));
        PlayerLoop.Advance(0.5f);
        Assert.False(manager.allAssetBundleAreLoaded);
        Assert.Equal("mat_bois", manager.loadedAssetBundles[0].name);

        // Its return value is discarded; the second start expects an empty ab folder and no
        // bundles loaded.
        Engine.Fresh();
        StartViewer(false);
        manager = Manager;
        // With no bundles, loading is expected to finish at once and count as complete.
        Assert.True(PlayerLoop.StepUntil(() => manager.allAssetBundleAreLoaded, 5f));
        Assert.Empty(manager.loadedAssetBundles);
        Assert.Equal("Tous les fichiers ressource sont à jour", manager.AbStatus);
        // The materials status changes after the resource status, so it is awaited separately.
        Assert.True(PlayerLoop.StepUntil(() => manager.AbStatus == "Toutes les matières sont à jour", 10f));
        Assert.False(manager.updateAvailable);
    }

    /// <summary>
    /// The server folder holds a newer mat_bois, an obj_meubles of equal version with different
    /// content, and only a .version for mat_metal. The updater runs in its own scene and then
    /// restarts the viewer.
    /// </summary>
    [Fact]
    public void The_updater_downloads_the_newer_bundle_keeps_the_one_of_equal_version_and_restarts_the_viewer()
    {
        // Its single material is named Noyer, which the final assertion looks for once the viewer
        // has restarted.
        byte[] newer = Zip(("assets/materials/Noyer.mat", Mat("0.4, 0.25, 0.1")));
        Bundle(Ab, "mat_bois", "3", Materials);
        Bundle(Ab, "obj_meubles", "2", Objects);
        Bundle(Server, "mat_bois", "4", newer);
        // The server's obj_meubles has the same version but different content, so the local bytes
        // staying unchanged shows that equal versions are not downloaded.
        Bundle(Server, "obj_meubles", "2", Zip(("assets/objects/Autre.prefab", "{\"name\": \"Autre\"}")));
        // Written with the Materials bytes; only the server folder lacks this bundle.
        Bundle(Ab, "mat_metal", "1", Materials);
        // The server has a higher version but no bundle file, so the local version "1" is expected
        // to stay (checked below).
        File.WriteAllText(Path.Combine(Server, "mat_metal.version"), "2");
        StartViewer(true);
        Assert.True(PlayerLoop.StepUntil(() => Manager.updateAvailable && !Manager.lookingForUpdates, 20f));
        // The host click names a scene path and component method, which opens the updater scene.
        HostClicks.Click("MenuCanvas/MenuWindow/LicenceCheck:S_ZENRILIO_IVR_LICENCE_CHECK.updateAssetBundles");
        PlayerLoop.Step(0.02f);
        // Checked after one frame: the scene switch is expected within that frame.
        Assert.Equal("ab_updater", SceneManager.GetActiveScene().name);
        var updater = Engine.Find<S_ZENRILIO_AB_UPDATER>("S_ZENRILIO_AB_UPDATER");
        PlayerLoop.Step(0.02f);
        // The restart button is still hidden one frame into the update, before the download has
        // finished.
        Assert.False(updater.restartAppButton.activeSelf);
        Assert.True(PlayerLoop.StepUntil(() => updater.restartAppButton.activeSelf, 20f));

        Assert.Equal("Téléchargement terminé des fichiers ressources", updater.abUpdateText.text);
        Assert.Equal(newer, File.ReadAllBytes(Path.Combine(Ab, "mat_bois")));
        Assert.Equal("4", File.ReadAllText(Path.Combine(Ab, "mat_bois.version")));
        Assert.EndsWith("CRC: 4\n", File.ReadAllText(Path.Combine(Ab, "mat_bois.manifest")));
        Assert.Equal(Objects, File.ReadAllBytes(Path.Combine(Ab, "obj_meubles")));
        // A bundle missing on the server stays, with its version.
        Assert.Equal(Materials, File.ReadAllBytes(Path.Combine(Ab, "mat_metal")));
        Assert.Equal("1", File.ReadAllText(Path.Combine(Ab, "mat_metal.version")));
        // The log message, with local and server versions, is the only evidence that the
        // equal-version bundle was compared and skipped.
        lock (log) Assert.Contains("La version de l'assetbundle obj_meubles est la même en local (2) que sur le serveur (2)", log);

        // Restarting is expected to return to the "Instant-VR" scene and load the bundles again.
        updater.restartApp();
        PlayerLoop.Step(0.02f);
        Assert.Equal("Instant-VR", SceneManager.GetActiveScene().name);
        Assert.True(PlayerLoop.StepUntil(() => Manager.allAssetBundleAreLoaded, 5f));
        // The match on "Noyer" shows that the restarted viewer loads the downloaded mat_bois.
        Assert.Contains(Manager.loadedAssetBundles, b => b.Contains("Noyer"));
    }

    /// <summary>Clicks the cell or button of that name under the parent, as the pointer does, then runs a frame.</summary>
    static void Press(Transform parent, string name)
    {
        // Single throws when no child, or more than one child, has that name, so a duplicated or
        // absent cell fails the test here. The null argument stands for pointer event data.
        parent.Cast<Transform>().Single(t => t.name == name).GetComponent<Button>().OnPointerClick(null);
        PlayerLoop.Step(0.02f);
    }
    static string[] Shown(GameObject content)
    {
        // Labels of the active cells only, in child order; each cell's label is its first Text
        // component found among its children.
        return content.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.GetComponentInChildren<Text>().text).ToArray();
    }

    /// <summary>
    /// Browser flow: material folders are paged eight at a time, a material is applied to the
    /// object picked in the image (and, when asked, to all that share its material), and an object
    /// is spawned into the right hand.
    /// </summary>
    [Fact]
    public void The_browser_pages_the_bundles_folders_applies_a_material_to_the_picked_objects_and_spawns_an_object()
    {
        const string materials = "assets/ivr_assetbundles/tablet/materials/";
        // Ten wood materials, Bois0 to Bois9, whose red values are 0.0 to 0.9, e.g. i = 9 gives
        // "0.9, 0.3, 0.2"; ten entries make two pages of eight.
        var entries = Enumerable.Range(0, 10).Select(i => (materials + "bois/Bois" + i + ".mat", Mat("0." + i + ", 0.3, 0.2"))).ToList();
        entries.Add((materials + "metal/Inox.mat", Mat("0.7, 0.7, 0.75")));
        // A single metal entry is added so the bundle has a second folder at the top level.
        Bundle(Ab, "mat_bois", null, Zip(entries.ToArray()));
        Bundle(Ab, "obj_meubles", null, Zip(("assets/ivr_assetbundles/tablet/objects/chaises/Chaise.prefab", "{\"name\": \"Chaise\", \"components\": "
            + "[{\"type\": \"BoxCollider\"}, {\"type\": \"Rigidbody\"}, {\"type\": \"VRTK_InteractableObject\", \"fields\": {\"isGrabbable\": true}}, "
            + "{\"type\": \"VRTK_FixedJointGrabAttach\"}], \"children\": [{\"name\": \"Attach\", \"components\": [{\"type\": \"VRTK_SDKTransformModify\"}]}]}")));
        StartViewer(false);
        // Two lacquered fronts in front of the desktop view; the player placed before the second, whose carrying zone holds the ray's start.
        var lacquer = new Material(Shader.Find("Standard")) { name = "Laque" };
        // Each front is a cube at z = 3 sharing the one lacquer material, so changing all
        // identical materials should reach both.
        GameObject Front(string name, float x)
        {
            var front = GameObject.CreatePrimitive(PrimitiveType.Cube);
            front.name = name;
            front.transform.position = new Vector3(x, 0f, 3f);
            front.GetComponent<Renderer>().sharedMaterial = lacquer;
            return front;
        }
        GameObject door = Front("Porte", 0f), drawer = Front("Tiroir", 3f);
        // The player moved to x = 3 stands in front of the drawer, so the click in the middle of
        // the image is expected to pick the drawer, not the door.
        GameObject.Find("[VRTK_SDKManager]").transform.position = new Vector3(3f, 0f, 0f);
        // A page button pressed before the bundles have loaded.
        var browse = Engine.Find<S_ZENRILIO_BROWSE_ASSETBUNDLE>("S_ZENRILIO_BROWSE_ASSETBUNDLE");
        // Called before any bundle has loaded; the test then still expects loading to complete.
        browse.NextPage();
        Assert.True(PlayerLoop.StepUntil(() => Manager.allAssetBundleAreLoaded, 5f));
        PlayerLoop.Step(0.02f);

        // Changing a material: its folders under their French names, then a click in the image picks the object.
        var screen = GameObject.Find("ScreenUI").transform;
        Press(screen, "ChangeMaterialButton");
        // Folder names are shown upper-case, though the test passes lower-case paths to Press.
        Assert.Equal(new[] { "BOIS", "METAL" }, Shown(browse.scrollviewContentMaterial));
        // The back icon shows only below the mode's top folder.
        var back = S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.previousFolderIconMat;
        Assert.False(back.activeSelf);
        Assert.Equal("Cliquez sur la matière à changer dans l'image à droite", screen.Find("PickMaterialOnImage").GetComponent<Text>().text);
        // Posted to the current synchronization context rather than run directly, so the mouse
        // position and press take effect while the next step runs.
        SynchronizationContext.Current.Post(_ => { Input.mousePosition = new Vector3(960f, 540f); Input.Press("Fire1"); }, null);
        PlayerLoop.Step(0.02f);
        Input.Release("Fire1");
        PlayerLoop.Step(0.02f);
        // Drawer, not door, confirms that the ray came from where the player stands.
        Assert.Same(drawer, browse.goToChangeMaterial);
        Assert.Equal("Laque", screen.Find("ChangeMatMenu/SelectedMaterialName").GetComponent<Text>().text);
        // The preview keeps its one copy of the material from frame to frame.
        var preview = screen.Find("ChangeMatMenu/SelectedMaterialPreview").GetComponent<Image>();
        var copy = preview.material;
        PlayerLoop.Advance(1.5f);
        // Identity compared after 1.5 seconds: the preview must not get a new material copy each
        // frame.
        Assert.Same(copy, preview.material);

        // Eight materials a page; the second page holds the last two.
        Press(browse.scrollviewContentMaterial.transform, materials + "bois/");
        Assert.True(back.activeSelf);
        // Names are expected lower-case and without extension; the first page holds Bois0 to
        // Bois7.
        Assert.Equal(new[] { "bois0", "bois1", "bois2", "bois3", "bois4", "bois5", "bois6", "bois7" }, Shown(browse.scrollviewContentMaterial));
        Assert.Equal("1 / 2", browse.pageNumberTxt.text);
        browse.nextButton.OnPointerClick(null);
        PlayerLoop.Step(0.02f);
        Assert.Equal(new[] { "bois8", "bois9" }, Shown(browse.scrollviewContentMaterial));
        Assert.Equal("2 / 2", browse.pageNumberTxt.text);

        // Asked to, the material goes to every object that shared the picked one's.
        screen.Find("ChangeMatMenu/ChangeAllIdenticalMaterials").GetComponent<Toggle>().isOn = true;
        // Cells are named by their full lower-case asset path.
        Press(browse.scrollviewContentMaterial.transform, materials + "bois/bois9.mat");
        Assert.Equal("Bois9", door.GetComponent<Renderer>().sharedMaterial.name);
        // Both fronts end up sharing one material, the one the Toggle asked to apply to all
        // identical materials.
        Assert.Same(door.GetComponent<Renderer>().sharedMaterial, drawer.GetComponent<Renderer>().sharedMaterial);

        // Adding an object needs both controllers on: its folder, then its cell spawns it in the right hand.
        Press(screen, "AddObjectButton");
        // With the controllers off, the press leaves the add-object menu closed.
        Assert.False(screen.Find("AddObjectMenu").gameObject.activeSelf);
        var user = Engine.Find<HostVrUser>("HostVrUser");
        user.TurnOn("LeftHand");
        user.TurnOn("RightHand");
        // Advanced three seconds so the controllers, once turned on, can be picked up before the
        // second press.
        PlayerLoop.Advance(3f);
        Press(screen, "AddObjectButton");
        Assert.True(screen.Find("AddObjectMenu").gameObject.activeSelf);
        Press(browse.scrollviewContentPrefab.transform, "assets/ivr_assetbundles/tablet/objects/chaises/");
        Press(browse.scrollviewContentPrefab.transform, "assets/ivr_assetbundles/tablet/objects/chaises/chaise.prefab");
        var chair = GameObject.Find("instantiatedObjectsContainer/Chaise(Clone)");
        // The spawned chair is both under the instantiated objects container and held by the right
        // controller's grab.
        Assert.Same(chair, GameObject.Find("RightController").GetComponent<VRTK.VRTK_InteractGrab>().GetGrabbedObject());
    }

    /// <summary>
    /// At level 2 under "assets/", "assets/bois/Oak.mat" splits on '/' into assets, bois and
    /// Oak.mat, so Oak.mat is logged. "assets/a.mat" has no third segment and "autre/x/y.mat" is
    /// outside "assets/".
    /// </summary>
    [Fact]
    public void The_path_tester_logs_the_segment_at_its_level_past_a_shorter_path()
    {
        // The setup delegate sets the fields before the component's first update, which the step
        // that follows runs.
        Scenes.Add<S_ZENRILIO_TEST_BROWSE_PATH>(new GameObject("Paths"), t =>
        {
            t.allThePath = new[] { "assets/a.mat", "assets/bois/Oak.mat", "autre/x/y.mat" };
            t.currentLevel = 2; t.currentPath = "assets/";
        });
        PlayerLoop.Step(0.02f);
        lock (log) Assert.Contains("Oak.mat", log);
    }

    /// <summary>
    /// A holder whose Root has one Sol child at (3, 0, 2), with a 6 by 0.1 by 4 box collider.
    /// </summary>
    const string Showroom = "{\"name\": \"holder\", \"children\": [{\"name\": \"Root\", \"children\": [{\"name\": \"Sol\", \"position\": [3, 0, 2], "
        + "\"components\": [{\"type\": \"MeshRenderer\"}, {\"type\": \"BoxCollider\", \"fields\": {\"size\": [6, 0.1, 4]}}]}]}]}";

    /// <summary>
    /// Showcase loading: a missing project gives an error and the menu returns; a listed project
    /// loads with its scene; the additive manager loads the scn_ bundle's scene.
    /// </summary>
    [Fact]
    public void A_showcase_bundle_is_listed_and_loaded_with_its_scene_and_the_additive_manager_loads_its_scene()
    {
        Bundle(Path.Combine(Application.persistentDataPath, "showcase"), "Appartement", null, Zip(("assets/showcase/Appartement.scene", Showroom)));
        // Root is renamed so the object this bundle adds can be told apart from the showcase's own
        // Root, and the entry's file name gives the scene name testscene.
        Bundle(Ab, "scn_showroom", null, Zip(("testscene.scene", Showroom.Replace("\"Root\"", "\"loadSceneAdditiveRoot\""))));
        StartViewer(false);
        PlayerLoop.Advance(0.1f);
        // A project whose bundle is missing is a loading error, and the menu comes back.
        var loader = Engine.Find<S_ZENRILIO_LOAD_SHOWCASE>("S_ZENRILIO_LOAD_SHOWCASE");
        // No showcase bundle is named "Absent", so this load is expected to fail.
        loader.loadSceneAB("Absent");
        PlayerLoop.Advance(0.1f);
        Assert.True(loader.loadingError);
        Assert.False(loader.loading_UI.activeSelf);
        // GameObject converts to bool, true only for an existing object, so Assert.True checks
        // that Menu is present.
        Assert.True(GameObject.Find("Menu"));
        GameObject.Find("UI/Canvas/ShowcaseButton").GetComponent<Button>().OnPointerClick(null);
        PlayerLoop.Step(0.02f);
        Assert.True(GameObject.Find("UI/Canvas/ShowcaseMenu"));
        var item = GameObject.Find("UI/Canvas/ShowcaseMenu/Content").transform.Cast<Transform>().Single();
        Assert.Equal("Appartement", item.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.True(GameObject.Find("ShowcaseButton").activeSelf);
        item.GetComponent<Button>().onClick.Invoke();

        var loading = GameObject.Find("UI/Canvas").transform.Find("ShowcaseLoading").gameObject;
        Assert.True(loading.activeSelf);
        Assert.True(PlayerLoop.StepUntil(() => !loading.activeSelf, 5f));
        // "(2/2)" is the final step of the loading text, seen once the loading panel has gone
        // inactive.
        Assert.StartsWith("Chargement en cours (2/2)", loading.GetComponent<Text>().text);
        Assert.NotNull(GameObject.Find("Root/Sol"));
        Assert.Equal("Visite du projet : Appartement", GameObject.Find("Canvas/LoadedProjectName").GetComponent<Text>().text);
        Assert.False(GameObject.Find("Menu"));
        Assert.True(GameObject.Find("UI/Canvas").transform.Find("Settings").gameObject.activeSelf);
        Assert.Equal(new Vector3(1.5f, 0f, 1f), GameObject.Find("[VRTK_SDKManager]").transform.position);
        Assert.False(loader.loadingError);
        // The start-point picker opens a moment later.
        PlayerLoop.Advance(0.2f);
        Assert.True(GameObject.Find("UI/Canvas/SelectStartPoint").activeSelf);

        PlayerLoop.Advance(1f);
        var additive = Engine.Find<S_ZENRILIO_LOAD_SCENE_ADDITIVE_MANAGER>("S_ZENRILIO_LOAD_SCENE_ADDITIVE_MANAGER");
        // Called a second after the showcase loaded; the assertions come 2.2 seconds later.
        additive.loadSceneAdditive();
        PlayerLoop.Advance(2.2f);
        Assert.Equal("loadSceneAdditiveRoot", additive.loadedProject.name);
        Assert.NotNull(additive.loadedProject.transform.Find("Sol").GetComponent<S_ZENRILIO_ADD_TO_RUNTIME_NAVMESH>());
        // The scene is named from the bundle entry's file name, "testscene.scene" without the
        // extension.
        Assert.True(SceneManager.GetSceneByName("testscene").isLoaded);
    }

    /// <summary>
    /// Creates an empty child that keeps its local transform under the parent (or a root object
    /// when parent is null), adding a MeshRenderer only when a material is given.
    /// </summary>
    static GameObject Part(string name, Transform parent, Material material = null)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        // Without a material no renderer is added, so the object works only as a grouping node.
        if (material != null) go.AddComponent<MeshRenderer>().sharedMaterial = material;
        return go;
    }

    /// <summary>
    /// The manager replaces an object in the model with the bundle's prefab, and that prefab's
    /// mimic component later copies a material from the raw copy of the model.
    /// </summary>
    [Fact]
    public void On_a_model_with_its_raw_copy_the_manager_replaces_the_objects_and_the_replacement_mimics_the_raw_material()
    {
        Bundle(Ab, "obj_chaises", null, Zip(("assets/objects/Tissu.mat", Mat("1, 1, 1")),
            ("assets/objects/Chaise.prefab", "{\"name\": \"Chaise\", \"components\": [{\"type\": \"MeshRenderer\", \"fields\": {\"sharedMaterial\": {\"resource\": \"Tissu\"}}}, "
            + "{\"type\": \"S_ZENDARIX_MIMIC_MATERIAL\", \"fields\": {\"prefab\": {\"ref\": \"\"}}}]}")));
        Directory.CreateDirectory(Path.Combine(root, "models"));
        // Unreachable servers are set here by hand, because this test adds the manager directly
        // instead of calling StartViewer.
        Environment.SetEnvironmentVariable("PROGRAM_SERVERS", "http://127.0.0.1:" + Engine.FreePort());
        // Only the manager is added; no viewer scene is started.
        var manager = Scenes.Add<S_ZENRILIO_AB_MANAGER>(new GameObject("S_ZENRILIO_AB_MANAGER"));
        var model = new GameObject("Cuisine");
        var raw = Part("Cuisine_Raw", model.transform);
        // Named as a duplicate, the chair matches the bundle's asset of its base name.
        var chair = Part("Chaise (1)", raw.transform);
        chair.transform.position = new Vector3(1f, 0f, 2f);
        // Only the fourth face, index 3, is named "Noyer"; the other three are named "m1Noyer",
        // and the later assertion expects exactly "Noyer".
        for (int i = 0; i < 4; i++) Part("Face" + i, chair.transform, new Material(Shader.Find("Standard")) { name = i == 3 ? "Noyer" : "m1Noyer" });
        raw.SetActive(false);
        var optimized = Part("Cuisine_Optimized", model.transform);
        Part("Chaise (1)", optimized.transform, new Material(Shader.Find("Standard")) { name = "m1Noyer" });
        Scenes.Add<S_ZENRILIO_IVR_IMPORT_3D_MODEL>(model, m =>
        {
            // Disabled so its own update doesn't run; the test wires the raw, optimized, inverted
            // and objects parts by hand.
            m.enabled = false; m.importedModelRaw = raw; m.importedModelOptimized = optimized;
            m.importedModelOptimizedInverted = Part("Cuisine_Inverted", model.transform);
            m.importedModelOptimizedObjects = Part("Cuisine_importedModelOptimizedObjects", model.transform);
            m.imported3DMFilePath = Path.Combine(root, "models", "Cuisine.obj"); m.imported3DMName = "Cuisine"; m.imported3DMExtension = ".obj";
        });
        Assert.True(PlayerLoop.StepUntil(() => manager.allAssetBundleAreLoaded, 5f));

        manager.startAbOptimization(model);
        Assert.True(PlayerLoop.StepUntil(() => !manager.optimizingFromAb, 5f));
        Assert.False(optimized.transform.Find("Chaise (1)").gameObject.activeSelf);
        // The replacement is the first child under the model's objects container.
        var spawned = model.GetComponent<S_ZENRILIO_IVR_IMPORT_3D_MODEL>().importedModelOptimizedObjects.transform.GetChild(0);
        Assert.Equal("Chaise(Clone)", spawned.name);
        Assert.Equal(chair.transform.position, spawned.position);
        Assert.Equal("Tissu", spawned.GetComponent<Renderer>().sharedMaterial.name);
        // Every five seconds the replacement looks for its raw object and takes its fourth child's material once named.
        PlayerLoop.Advance(5.1f);
        // 5.1 seconds passes one five-second interval, after which the material should be copied
        // from the fourth child.
        Assert.Equal("Noyer", spawned.GetComponent<Renderer>().sharedMaterial.name);
    }

    /// <summary>
    /// The older manager reads its bundle folder from a file, replaces COMMON and RB materials,
    /// fills placeholder materials, and serves the object replacer, which hides, replaces and later
    /// deactivates the old objects.
    /// </summary>
    [Fact]
    public void The_older_bundle_users_load_their_bundles_and_swap_materials_and_objects()
    {
        // The resources path file (a line) gives the folder of rescommon and resrb; the scene's COMMON and RB materials take theirs.
        string res = Path.Combine(root, "res") + "/";
        Bundle(res, "rescommon", null, Zip(("assets/COMMON_Bois.mat", Mat("0.6, 0.4, 0.2"))));
        Bundle(res, "resrb", null, Zip(("assets/RB_Noir.mat", Mat("0, 0, 0"))));
        Directory.CreateDirectory(Application.streamingAssetsPath);
        // The line ends in CRLF; the test expects it to be removed when the path is read, since
        // res already ends in a slash.
        File.WriteAllText(Path.Combine(Application.streamingAssetsPath, "resourcespath.txt"), res + "\r\n");
        var text = Scenes.Add<Text>(new GameObject("Chargement"));
        var manager = Scenes.Add<S_ZENDARIX_ASSETBUNDLE_MANAGER>(new GameObject("AssetBundleManager"), m => m.texteChargement = text);
        Assert.True(PlayerLoop.StepUntil(() => manager.resRbLoaded, 5f));
        var container = new GameObject("ImportedModelContainer1");
        // The texture scale of 100 by 50 is expected to become 0.0254 on both axes: the assertion
        // expects that exact value, not one computed from 100 and 50.
        var wood = Part("Plan", container.transform, new Material(Shader.Find("Standard")) { name = "m12COMMON_Bois", mainTextureScale = new Vector2(100f, 50f) });
        var black = Part("Poignee", null, new Material(Shader.Find("Standard")) { name = "m5RB_Noir" });
        manager.StartCoroutine(manager.loadMatRoutine());
        PlayerLoop.Advance(0.2f);
        Assert.Equal(new Color(0.6f, 0.4f, 0.2f), wood.GetComponent<Renderer>().sharedMaterial.color);
        // The "m12" prefix on the original name still maps to the bundle's COMMON_Bois.
        Assert.Equal(new Vector2(0.0254f, 0.0254f), wood.GetComponent<Renderer>().sharedMaterial.mainTextureScale);
        Assert.Equal("RB_Noir", black.GetComponent<Renderer>().sharedMaterial.name);
        Assert.StartsWith("CREATION DES MATIERES REUSSI", text.text);

        // The placeholder materials of the scene become the finishes set on the manager, here from the bundle.
        var facade = Part("Facade", null, new Material(Shader.Find("Standard")) { name = "M_ZENRILIO_PLACEHOLDER_KITCHEN_FACADE" });
        Scenes.Add<S_ZENRILIO_MATERIALS_PLACEHOLDER_MANAGER>(new GameObject("Placeholders"),
            p => p.M_ZENRILIO_PLACEHOLDER_KITCHEN_FACADE = S_ZENDARIX_ASSETBUNDLE_MANAGER.resCommonAB.LoadAsset<Material>("COMMON_Bois"));
        PlayerLoop.Advance(0.6f);
        Assert.Equal("COMMON_Bois", facade.GetComponent<Renderer>().sharedMaterial.name);

        // The object replacer reads objrb from the same resources folder; without it, it finds no object to replace.
        Scenes.Add<S_ZENRILIO_REPLACE_OBJECT_FROM_ASSETBUNDLE>(new GameObject("Replacer0"));
        PlayerLoop.Advance(0.1f);
        // Without objrb in the folder, a replacer must still run without throwing; the check scans
        // the log for a NullReferenceException.
        lock (log) Assert.DoesNotContain(log, m => m.Contains("NullReferenceException"));
        Bundle(res, "objrb", null, Zip(("assets/objects/Chaise.prefab", "{\"name\": \"Chaise\", \"children\": [{\"name\": \"Pied\"}]}")));
        var replacerDone = Scenes.Add<S_ZENRILIO_REPLACE_OBJECT_FROM_ASSETBUNDLE>(new GameObject("Replacer"));
        // Waits for the contents list to fill, with a 2 second limit.
        Assert.True(PlayerLoop.StepUntil(() => replacerDone.loadedBundleContentsName.Length > 0, 2f));
        // Bundle asset names are expected to be lower-case and without extension.
        Assert.Equal(new[] { "chaise" }, replacerDone.loadedBundleContentsName);
        var model = new GameObject("Salon");
        var old = Part("CHAISE_12", model.transform);
        old.transform.position = new Vector3(2f, 0f, 1f);
        // CHAISE_12 is expected to match the chaise asset, so the old object gets hidden.
        replacerDone.searchForObjectToHide(model);
        Assert.False(old.activeSelf);
        // Replacing makes the old object active again, moves it under oldObjectContainer, and puts
        // a new copy at its position.
        replacerDone.searchForObjectToReplace(model);
        PlayerLoop.Step(0.02f);
        Assert.True(old.activeSelf);
        Assert.Same(replacerDone.oldObjectContainer.transform, old.transform.parent);
        var spawned = replacerDone.replacedObjectContainer.transform.GetChild(0);
        Assert.Equal(new Vector3(2f, 0f, 1f), spawned.position);
        // An up vector with y of -1, compared to three decimals, means the spawned object is
        // turned upside down.
        Assert.Equal(-1f, spawned.up.y, 3);
        // The old objects' container goes inactive ten seconds after it is made.
        PlayerLoop.Advance(10f);
        // Stepped ten seconds so the container's timed deactivation has passed.
        Assert.False(replacerDone.oldObjectContainer.activeSelf);
    }
}
