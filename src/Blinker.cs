/*
 * Sets the material to highlightColor when Blink is called, then eases it back toward the color
 * read in Awake by a fraction of the gap each frame.
 */
using UnityEngine;

public class Blinker : MonoBehaviour
{
    
    public Color highlightColor;

    private Renderer rend;
    private Color original;
    
    void Awake()
    {
        rend = GetComponent<Renderer>();
        original = rend.material.color;
    }

    public void Blink()
    {
        rend.material.color = highlightColor;
    }

    void LateUpdate()
    {
        rend.material.color += (original - rend.material.color) * Time.deltaTime * 5;
    }
}
