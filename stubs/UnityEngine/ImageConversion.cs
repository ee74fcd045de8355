// Stand-in for UnityEngine.ImageConversion, written from the scripts' calls: the static form of Texture2D.LoadImage.
namespace UnityEngine
{
    public static class ImageConversion
    {
        public static bool LoadImage(Texture2D tex, byte[] data)
        {
            return tex.LoadImage(data);
        }
    }
}
