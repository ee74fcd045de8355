// Stand-in for UnityEngine's Camera, RenderTexture, ScreenCapture, Graphics.Blit and GeometryUtility, written from the
// scripts' calls: nothing is drawn, so a render leaves the target blank (its clear colour); ray and frustum maths are real.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, Depth = 3, Nothing = 4 }
    public enum RenderTextureFormat { ARGB32 = 0 }
    public enum RenderTextureReadWrite { Default, Linear, sRGB }

    public class Camera : Behaviour
    {
        public RenderTexture targetTexture { get; set; }
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = Color.black;
        /// <summary>The viewport, as fractions of the target.</summary>
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public int pixelWidth { get { return (int)(rect.width * (targetTexture != null ? targetTexture.width : Screen.width)); } }
        public int pixelHeight { get { return (int)(rect.height * (targetTexture != null ? targetTexture.height : Screen.height)); } }
        public float aspect { get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; } }
        Shader replacementShader;

        /// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
        public static Camera main
        {
            get { return GameObject.All.Where(g => !g.destroyed && g.activeInHierarchy && g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
        }

        /// <summary>Draws nothing: the target is left cleared to the background colour (black for a skybox).</summary>
        public void Render()
        {
            if (targetTexture != null) targetTexture.Clear(clearFlags == CameraClearFlags.Color ? backgroundColor : Color.black);
        }
        public void SetReplacementShader(Shader shader, string replacementTag) { replacementShader = shader; }
        public void ResetReplacementShader() { replacementShader = null; }

        /// <summary>A point of the frustum in world space: sx, sy in -1..1 across the view, at the near or far plane.</summary>
        internal Vector3 ViewPoint(float sx, float sy, float distance)
        {
            float h = orthographic ? orthographicSize : distance * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return transform.position + transform.rotation * new Vector3(sx * h * aspect, sy * h, distance);
        }

        /// <summary>The ray from the near plane through a screen point (pixels, origin bottom left).</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float w = targetTexture != null ? targetTexture.width : Screen.width, h = targetTexture != null ? targetTexture.height : Screen.height;
            float sx = (position.x - rect.x * w) / Math.Max(1f, pixelWidth) * 2f - 1f, sy = (position.y - rect.y * h) / Math.Max(1f, pixelHeight) * 2f - 1f;
            var origin = ViewPoint(sx, sy, nearClipPlane);
            return new Ray(origin, orthographic ? transform.forward : origin - transform.position);
        }
    }

    /// <summary>A render target of a size; it holds no drawing, only its clear colour or the texture blitted into it.</summary>
    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public int antiAliasing { get; set; } = 1;
        Color clearColor = Color.black;
        Texture2D copied;

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.ARGB32) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { this.width = width; this.height = height; this.depth = depth; this.format = format; }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite, int antiAliasing = 1)
        {
            return new RenderTexture(width, height, depthBuffer, format) { antiAliasing = antiAliasing };
        }
        public static void ReleaseTemporary(RenderTexture temp) { if (active == temp) active = null; }

        internal void Clear(Color color) { clearColor = color; copied = null; }
        internal void Copy(Texture2D source) { copied = source; }
        /// <summary>The pixel that ReadPixels finds at (x, y) of the active target; black when none is active.</summary>
        internal static Color ReadActive(int x, int y)
        {
            var rt = active;
            if (rt == null) return Color.black;
            if (rt.copied == null || rt.width <= 0 || rt.height <= 0) return rt.clearColor;
            return rt.copied.GetPixel(x * rt.copied.width / rt.width, y * rt.copied.height / rt.height);
        }
    }

    public static class Graphics
    {
        /// <summary>Copies a texture into a render target (scaled to its size when read).</summary>
        public static void Blit(Texture source, RenderTexture dest)
        {
            if (source is Texture2D t) dest.Copy(t); else dest.Clear(Color.black);
        }
    }

    public static class ScreenCapture
    {
        /// <summary>Writes the screen as a PNG: nothing is drawn, so a black image of Screen.width x Screen.height.</summary>
        public static void CaptureScreenshot(string filename)
        {
            var tex = new Texture2D(Screen.width, Screen.height);
            tex.SetPixels32(Enumerable.Repeat(new Color32(0, 0, 0, 255), Screen.width * Screen.height).ToArray());
            File.WriteAllBytes(filename, tex.EncodeToPNG());
        }
    }

    public static class GeometryUtility
    {
        /// <summary>The six planes of the camera's view (left, right, bottom, top, near, far), normals pointing inside.</summary>
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            float n = camera.nearClipPlane, f = camera.farClipPlane;
            Vector3 P(int sx, int sy, bool far) { return camera.ViewPoint(sx, sy, far ? f : n); }
            var planes = new[]
            {
                new Plane(P(-1, -1, false), P(-1, 1, false), P(-1, -1, true)), new Plane(P(1, -1, false), P(1, 1, false), P(1, -1, true)),
                new Plane(P(-1, -1, false), P(1, -1, false), P(-1, -1, true)), new Plane(P(-1, 1, false), P(1, 1, false), P(-1, 1, true)),
                new Plane(P(-1, -1, false), P(1, -1, false), P(-1, 1, false)), new Plane(P(-1, -1, true), P(1, -1, true), P(-1, 1, true)),
            };
            var inside = (P(-1, -1, false) + P(1, 1, false) + P(-1, -1, true) + P(1, 1, true)) * 0.25f;
            for (int i = 0; i < planes.Length; i++) if (planes[i].GetDistanceToPoint(inside) < 0f) planes[i].Flip();
            return planes;
        }

        /// <summary>True when the box is not wholly outside any of the planes.</summary>
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            foreach (var p in planes)
            {
                var e = bounds.extents;
                var far = bounds.center + new Vector3(p.normal.x >= 0 ? e.x : -e.x, p.normal.y >= 0 ? e.y : -e.y, p.normal.z >= 0 ? e.z : -e.z);
                if (p.GetDistanceToPoint(far) < 0f) return false;
            }
            return true;
        }
    }
}
