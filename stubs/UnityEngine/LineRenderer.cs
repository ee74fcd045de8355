// Stand-in for UnityEngine.LineRenderer, written from the scripts' calls: a renderer holding its colours, width and points; nothing is drawn.
namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public float widthMultiplier { get; set; } = 1f;
        public int positionCount
        {
            get { return positions.Length; }
            set { System.Array.Resize(ref positions, value); }
        }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public Vector3 GetPosition(int index) { return positions[index]; }
    }
}
