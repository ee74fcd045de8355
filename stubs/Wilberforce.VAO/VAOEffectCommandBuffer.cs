// Stand-in for Wilberforce's VAO ambient occlusion (Wilberforce.VAO): a camera component switched on and off; it draws nothing.
namespace Wilberforce.VAO
{
    public class VAOEffectCommandBuffer : UnityEngine.MonoBehaviour
    {
    }
}
