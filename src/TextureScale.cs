/*
 * Corner pixels of the new size land exactly on the source's corner pixels, and every other pixel
 * is a blend of the two rows and two columns around its scaled position.
 */
using UnityEngine;

/// <summary>
/// Rescales a texture in place: each new pixel blends the four source pixels around its position.
/// </summary>
public class TextureScale
{
    public static void Bilinear(Texture2D tex, int newWidth, int newHeight)
    {
        Color[] source = tex.GetPixels();
        int width = tex.width;
        int height = tex.height;
        Color[] result = new Color[newWidth * newHeight];
        // Example: width 4 to newWidth 7 gives 3 / 6 = 0.5, so x = 3 samples 1.5, half column 1
        // and half column 2; a target size of 1 samples only column 0.
        float ratioX = newWidth > 1 ? (float)(width - 1) / (newWidth - 1) : 0f;
        float ratioY = newHeight > 1 ? (float)(height - 1) / (newHeight - 1) : 0f;
        for (int y = 0; y < newHeight; y++)
        {
            float sourceY = y * ratioY;
            int y0 = (int)sourceY;
            int y1 = Mathf.Min(y0 + 1, height - 1);
            for (int x = 0; x < newWidth; x++)
            {
                float sourceX = x * ratioX;
                int x0 = (int)sourceX;
                int x1 = Mathf.Min(x0 + 1, width - 1);
                Color bottom = Color.Lerp(source[y0 * width + x0], source[y0 * width + x1], sourceX - x0);
                Color top = Color.Lerp(source[y1 * width + x0], source[y1 * width + x1], sourceX - x0);
                result[y * newWidth + x] = Color.Lerp(bottom, top, sourceY - y0);
            }
        }
        // The old pixels were already copied into source, because Reinitialize discards them;
        // Apply then uploads the new pixels to the GPU.
        tex.Reinitialize(newWidth, newHeight);
        tex.SetPixels(result);
        tex.Apply();
    }
}
