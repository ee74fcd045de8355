using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The AssetBundle stand-in on bundles written by the test.</summary>
public class AssetBundleTests
{
    static string Bundle(string root, string name, params (string path, byte[] data)[] entries)
    {
        string file = Path.Combine(root, name);
        Directory.CreateDirectory(root);
        using var zip = ZipFile.Open(file, ZipArchiveMode.Create);
        foreach (var (path, data) in entries) using (var s = zip.CreateEntry(path).Open()) s.Write(data);
        return file;
    }
    static byte[] Text(string s) { return System.Text.Encoding.UTF8.GetBytes(s); }

    class ShowcaseProbe : MonoBehaviour
    {
        public AssetBundle bundle;
        public bool done;
        public IEnumerator Load(string path)
        {
            var request = AssetBundle.LoadFromFileAsync(path);
            yield return request;
            bundle = request.assetBundle;
            yield return SceneManager.LoadSceneAsync("Showroom", LoadSceneMode.Additive);
            done = true;
        }
    }

    [Fact]
    public void Loads_prefab_material_and_image_from_a_bundle()
    {
        string root = Engine.Fresh();
        var tex = new Texture2D(3, 2);
        tex.SetPixel(0, 0, Color.red);
        string file = Bundle(Path.Combine(root, "ab"), "mat_wood",
            ("assets/textures/Oak.png", tex.EncodeToPNG()),
            ("assets/materials/Oak.mat", Text("{\"shader\": \"Standard\", \"color\": [1, 0.5, 0], \"texture\": \"assets/textures/oak.png\"}")),
            ("assets/objects/Chair.prefab", Text("{\"name\": \"Chair\", \"components\": [{\"type\": \"MeshRenderer\", \"fields\": {\"sharedMaterial\": {\"resource\": \"oak\"}}}], \"children\": [{\"name\": \"Seat\"}]}")));

        var bundle = AssetBundle.LoadFromFile(file);
        Assert.Equal("mat_wood", bundle.name);
        Assert.Equal(new[] { "assets/materials/oak.mat", "assets/objects/chair.prefab", "assets/textures/oak.png" }, bundle.GetAllAssetNames());
        Assert.True(bundle.Contains("OAK") && bundle.Contains("assets/objects/chair.prefab"));

        var mat = bundle.LoadAsset<Material>("assets/materials/oak.mat");
        Assert.Equal("Oak", mat.name);
        Assert.Equal(3, mat.mainTexture.width);
        Assert.Same(mat, bundle.LoadAsset<Material>("oak"));
        Assert.Contains(mat, Resources.FindObjectsOfTypeAll<Material>());

        var prefab = bundle.LoadAsset<GameObject>("Chair");
        Assert.False(prefab.activeInHierarchy);
        Assert.Null(GameObject.Find("Chair"));
        var chair = Object.Instantiate(prefab);
        Assert.True(chair.activeInHierarchy);
        Assert.Same(mat, chair.GetComponent<Renderer>().sharedMaterial);
        Assert.NotNull(GameObject.Find("Chair(Clone)/Seat"));
        Assert.Equal(3, bundle.LoadAllAssets().Length);

        Assert.Null(AssetBundle.LoadFromFile(file));   // already loaded
        AssetBundle.UnloadAllAssetBundles(true);
        Assert.True(mat == null);
        Assert.NotNull(AssetBundle.LoadFromFile(file));
    }

    [Fact]
    public void A_corrupt_or_missing_bundle_gives_null()
    {
        string root = Engine.Fresh();
        string file = Path.Combine(root, "broken");
        File.WriteAllText(file, "not a bundle");
        Assert.Null(AssetBundle.LoadFromFile(file));
        var request = AssetBundle.LoadFromFileAsync(Path.Combine(root, "missing"));
        Assert.True(request.isDone);
        Assert.Null(request.assetBundle);
    }

    [Fact]
    public void A_scene_bundle_loads_additively_through_the_scene_manager()
    {
        string root = Engine.Fresh();
        string file = Bundle(Path.Combine(root, "showcase"), "Showroom",
            ("Assets/Scenes/Showroom.scene", Text("{\"name\": \"Showroom\", \"children\": [{\"name\": \"Root\", \"position\": [1, 0, 2], \"children\": [{\"name\": \"Table\"}]}, {\"name\": \"Light\"}]}")));
        var probe = new GameObject("Menu").AddComponent<ShowcaseProbe>();
        probe.StartCoroutine(probe.Load(file));

        Assert.True(PlayerLoop.StepUntil(() => probe.done, 1f));
        Assert.True(probe.bundle.isStreamedSceneAssetBundle);
        Assert.Equal(new[] { "Assets/Scenes/Showroom.unity" }, probe.bundle.GetAllScenePaths());
        var scene = SceneManager.GetSceneByName("Showroom");
        Assert.Equal(new[] { "Root", "Light" }, scene.GetRootGameObjects().Select(g => g.name).ToArray());
        Assert.Equal(new Vector3(1, 0, 2), GameObject.Find("Root/Table").transform.position);
        Assert.NotNull(GameObject.Find("Menu"));
    }
}
