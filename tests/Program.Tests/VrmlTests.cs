using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using VRMLImporter.Core;
using Xunit;

public class VrmlTests
{
    /// <summary>Imports the text as callers do (Manager.Instance.TryParse, then wait for Parsing to drop) and returns "Root".</summary>
    static GameObject Import(string text)
    {
        string dir = Path.Combine(Engine.Fresh(), "wrl");
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "project.wrl"), text);
        new GameObject("VRML Manager").AddComponent<Manager>();
        Manager.Instance.TryParse(Path.Combine(dir, "project.wrl"), dir);
        Assert.True(Manager.Instance.Parsing);
        Thread.Sleep(200);
        // The end of the parse waits for the loop's thread: nothing is built until a frame runs.
        Assert.Null(GameObject.Find("Root"));
        Assert.True(PlayerLoop.StepUntil(() => !Manager.Instance.Parsing, 10f));
        return GameObject.Find("Root");
    }

    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + ", got " + actual);
    }

    [Fact]
    public void V8_wrl_with_transform_shapes_material_and_light_gives_a_tree()
    {
        var root = Import(@"#VRML V2.0 utf8
# two shapes sharing one appearance and one point list
PointLight { location 1 2 3 color 1 0.5 0 intensity 0.8 radius 7 }
DEF Cabinet Transform {
  translation 1 0 2
  children [
    Shape {
      appearance DEF Wood Appearance { material Material { diffuseColor 0.6 0.4 0.2 shininess 0.5 } }
      geometry IndexedFaceSet { coord DEF Pts Coordinate { point [ 0 0 0, 2 0 0, 2 1 0, 0 1 0 ] } coordIndex [ 0 1 2 3 -1 ] }
    }
    Shape { appearance USE Wood geometry IndexedFaceSet { coord USE Pts coordIndex [ 0 1 2 -1 ] } }
  ]
}");
        Assert.NotNull(root);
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
        Assert.Equal(new Color(0.6f, 0.4f, 0.2f), m1.color);
        Assert.Equal(0.5f, m1.GetFloat("_Shininess"));
    }

    [Fact]
    public void Nested_transform_puts_the_child_mesh_at_the_combined_position()
    {
        var root = Import(@"#VRML V2.0 utf8
Transform { translation 1 0 2 rotation 0 1 0 1.5707963
  children Transform { translation 0 3 1
    children Shape { geometry IndexedFaceSet { coord Coordinate { point [ 0 0 0, 1 0 0, 0 1 0 ] } coordIndex [ 0 1 2 -1 ] } } } }");
        var shape = root.GetComponentsInChildren<MeshFilter>()[0].transform;
        Assert.Equal("Transforms", shape.parent.parent.parent.name);
        // Inner (0, 3, -1) turned by Euler (0, -90, 0) is (1, 3, 0); plus the outer (1, 0, -2).
        Near(new Vector3(2, 3, -2), shape.position);
    }

    [Fact]
    public void Broken_file_takes_the_error_path_and_frees_the_importer()
    {
        var errors = new List<string>();
        Application.LogCallback log = (text, stack, type) => { if (type == LogType.Error) errors.Add(text); };
        Application.logMessageReceived += log;
        try
        {
            Assert.Null(Import("#VRML V2.0 utf8\nTransform { children [ Shape { geometry IndexedFaceSet { coordIndex [ 0 1 2 -1 ] } ] }"));
        }
        finally
        {
            Application.logMessageReceived -= log;
        }
        Assert.Contains("Broken file", errors);
        Assert.False(Manager.Instance.Parsing);
    }
}
