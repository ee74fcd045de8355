/*
 * Loads small models written to a fresh folder through the TriLib loaders and checks the resulting
 * objects. The OBJ test covers groups as children, the scale and rotation options, face winding,
 * UVs, submeshes per material, colliders, and MTL colors, alpha and textures. The COLLADA test
 * loads asynchronously and checks that the callback runs on the test thread during loop steps. It
 * also checks node matrices and translate, rotate and scale elements, shared meshes and materials,
 * and the flip of the Z axis. The last test sends a missing file, a truncated DAE and a malformed
 * OBJ down the error paths.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using TriLib;
using UnityEngine;
using Xunit;

public class TriLibTests
{
    /// <summary>
    /// Compares within a distance of 1e-4 because rotations and scaling round floats. The failure
    /// message shows both vectors.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) { Assert.True((expected - actual).magnitude < 1e-4f, expected + " != " + actual); }

    [Fact]
    public void Obj_with_mtl_loads_groups_submeshes_and_materials()
    {
        string dir = Path.Combine(Engine.Fresh(), "model");
        Directory.CreateDirectory(dir);
        File.WriteAllBytes(Path.Combine(dir, "tex.png"), new Texture2D(2, 3).EncodeToPNG());
        File.WriteAllText(Path.Combine(dir, "room.mtl"), "newmtl Red\nKd 1 0 0\nmap_Kd tex.png\nnewmtl Glass\nKd 0 0 1\nd 0.5\n");
        File.WriteAllText(Path.Combine(dir, "room.obj"), "mtllib room.mtl\nv 0 0 0\nv 1 0 0\nv 1 1 0\nv 0 1 0\nv 0 0 1\nvt 0 0\nvt 1 0\nvt 1 1\nvt 0 1\n"
            + "g Floor\nusemtl Red\nf 1/1 2/2 3/3 4/4\ng Wall\nf 1 2 5\nusemtl Glass\nf 2 3 5\n");
        var options = AssetLoaderOptions.CreateInstance();
        // A scale of 0.5 and 90 degrees about X: up, which is (0,1,0), ends up as (0,0,1), as
        // asserted below.
        options.Scale = 0.5f; options.RotationAngles = new Vector3(90, 0, 0); options.GenerateMeshColliders = true;

        GameObject root;
        using (var loader = new AssetLoader()) root = loader.LoadFromFile(Path.Combine(dir, "room.obj"), options);

        Assert.Equal("room", root.name);
        Assert.Equal(new[] { "Floor", "Wall" }, root.transform.Cast<Transform>().Select(t => t.name));
        Near(Vector3.one * 0.5f, root.transform.localScale);
        Near(new Vector3(0, 0, 1), root.transform.rotation * Vector3.up);
        var floor = root.transform.Find("Floor").gameObject; var wall = root.transform.Find("Wall").gameObject;
        var floorMesh = floor.GetComponent<MeshFilter>().sharedMesh;
        Assert.Equal(4, floorMesh.vertexCount);
        // The quad's OBJ indices 1 to 4 become vertices 0 to 3. The fan 0,1,2 and 0,2,3 is stored
        // with reversed winding as 0,2,1 and 0,3,2.
        Assert.Equal(new[] { 0, 2, 1, 0, 3, 2 }, floorMesh.triangles);
        // The third corner uses vt 3, which is (1,1).
        Assert.Equal(new Vector2(1, 1), floorMesh.uv[2]);
        var wallMesh = wall.GetComponent<MeshFilter>().sharedMesh;
        // The first Wall face still uses Red, from the earlier usemtl, and the second uses Glass,
        // which gives two submeshes.
        Assert.Equal(2, wallMesh.subMeshCount);
        // Vertex 5, at (0,0,1), appears as (0,0,-1) because Z is negated on import.
        Assert.Contains(new Vector3(0, 0, -1), wallMesh.vertices);
        Assert.Same(wallMesh, wall.GetComponent<MeshCollider>().sharedMesh);

        var red = floor.GetComponent<MeshRenderer>().sharedMaterial;
        var wallMats = wall.GetComponent<MeshRenderer>().sharedMaterials;
        Assert.Equal(new[] { "Red", "Glass" }, wallMats.Select(m => m.name));
        // Both groups use one Red material instance rather than a copy each.
        Assert.Same(red, wallMats[0]);
        Assert.Equal(new Color(1, 0, 0, 1), red.color);
        Assert.Equal("Standard", red.shader.name);
        // The texture was written at 2x3, so its height is 3.
        Assert.Equal(3, red.mainTexture.height);
        // The MTL's "d 0.5" becomes the alpha of the Glass color.
        Assert.Equal(new Color(0, 0, 1, 0.5f), wallMats[1].color);
    }

    [Fact]
    public void Dae_loads_on_the_loop_with_node_transforms_and_its_material()
    {
        string dir = Engine.Fresh();
        Directory.CreateDirectory(dir);
        string path = Path.Combine(dir, "kitchen.dae");
        File.WriteAllText(path, @"<?xml version=""1.0""?>
<COLLADA xmlns=""http://www.collada.org/2005/11/COLLADASchema"" version=""1.4.1"">
 <library_effects><effect id=""Oak-effect""><profile_COMMON><technique sid=""common""><phong>
  <diffuse><color>0.5 0.25 0 1</color></diffuse></phong></technique></profile_COMMON></effect></library_effects>
 <library_materials><material id=""Oak-material"" name=""Oak""><instance_effect url=""#Oak-effect""/></material></library_materials>
 <library_geometries><geometry id=""tri"" name=""Tri""><mesh>
  <source id=""pos""><float_array count=""9"">0 0 0 1 0 0 0 1 0</float_array><technique_common><accessor source=""#pos-array"" count=""3"" stride=""3""/></technique_common></source>
  <source id=""nrm""><float_array count=""3"">0 0 1</float_array><technique_common><accessor count=""1"" stride=""3""/></technique_common></source>
  <vertices id=""verts""><input semantic=""POSITION"" source=""#pos""/></vertices>
  <polylist material=""mat0"" count=""1""><input semantic=""VERTEX"" source=""#verts"" offset=""0""/><input semantic=""NORMAL"" source=""#nrm"" offset=""1""/>
   <vcount>3</vcount><p>0 0 1 0 2 0</p></polylist></mesh></geometry></library_geometries>
 <library_visual_scenes><visual_scene id=""Scene"">
  <node id=""a"" name=""Table""><matrix>1 0 0 1 0 1 0 2 0 0 1 3 0 0 0 1</matrix>
   <instance_geometry url=""#tri""><bind_material><technique_common><instance_material symbol=""mat0"" target=""#Oak-material""/></technique_common></bind_material></instance_geometry>
   <node id=""b"" name=""Chair""><translate>4 0 0</translate><rotate>0 1 0 90</rotate><scale>2 2 2</scale>
    <instance_geometry url=""#tri""><bind_material><technique_common><instance_material symbol=""mat0"" target=""#Oak-material""/></technique_common></bind_material></instance_geometry>
   </node></node></visual_scene></library_visual_scenes>
 <scene><instance_visual_scene url=""#Scene""/></scene>
</COLLADA>");

        GameObject root = null; int thread = -1;
        using (var loader = new AssetLoaderAsync())
            loader.LoadFromFile(path, AssetLoaderOptions.CreateInstance(), null, go => { root = go; thread = Environment.CurrentManagedThreadId; });
        Assert.True(PlayerLoop.StepUntil(() => root != null, 10f));
        // The completion callback runs on the thread that steps the loop, not on a worker thread.
        Assert.Equal(Environment.CurrentManagedThreadId, thread);

        var table = root.transform.Find("Table"); var chair = table.Find("Chair");
        // The matrix translation (1,2,3) becomes (1,2,-3) with Z negated.
        Near(new Vector3(1, 2, -3), table.localPosition);
        Near(new Vector3(4, 0, 0), chair.localPosition);
        Near(new Vector3(2, 2, 2), chair.localScale);
        // Rotating right, (1,0,0), by 90 degrees about Y gives (0,0,-1) in COLLADA's axes. With Z
        // negated, that is (0,0,1).
        Near(new Vector3(0, 0, 1), chair.localRotation * Vector3.right);
        var mesh = table.GetComponent<MeshFilter>().sharedMesh;
        Assert.Same(mesh, chair.GetComponent<MeshFilter>().sharedMesh);
        // The p list "0 0 1 0 2 0" pairs vertex indices 0,1,2 with normal 0. The triangle is
        // stored reversed as 0,2,1.
        Assert.Equal(new[] { 0, 2, 1 }, mesh.triangles);
        // The normal (0,0,1) has its Z negated to (0,0,-1).
        Near(new Vector3(0, 0, -1), mesh.normals[0]);
        var oak = table.GetComponent<Renderer>().sharedMaterial;
        Assert.Equal("Oak", oak.name);
        Assert.Same(oak, chair.GetComponent<Renderer>().sharedMaterial);
        Assert.Equal(new Color(0.5f, 0.25f, 0f, 1f), oak.color);
    }

    [Fact]
    public void Missing_or_broken_files_take_the_error_path()
    {
        string dir = Engine.Fresh();
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "broken.dae"), "<COLLADA><library_geometries>");
        File.WriteAllText(Path.Combine(dir, "broken.obj"), "v 1 x 2\nf 1 2 3\n");
        using (var loader = new AssetLoader())
        {
            Assert.Throws<FileNotFoundException>(() => loader.LoadFromFile(Path.Combine(dir, "missing.obj")));
            // The synchronous loader throws for a missing file and for a truncated document.
            Assert.ThrowsAny<Exception>(() => loader.LoadFromFile(Path.Combine(dir, "broken.dae")));
        }

        string error = null; bool called = false; GameObject loaded = null;
        Application.LogCallback onLog = (message, stack, type) => { if (type == LogType.Error) error = message; };
        Application.logMessageReceived += onLog;
        try
        {
            new AssetLoaderAsync().LoadFromFile(Path.Combine(dir, "broken.obj"), null, null, go => { called = true; loaded = go; });
            Assert.True(PlayerLoop.StepUntil(() => called, 10f));
        }
        finally { Application.logMessageReceived -= onLog; }
        Assert.Null(loaded);
        Assert.Contains("broken.obj line 1", error);
    }
}
