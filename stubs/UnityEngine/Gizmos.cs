// Stand-in for UnityEngine.Gizmos, written from the scripts' calls: holds the colour; nothing is drawn headless.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
