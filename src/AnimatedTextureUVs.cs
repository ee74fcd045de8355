/*
 * Plays a flipbook by moving the main texture's offset across a grid of _uvTieX by _uvTieY frames
 * at _fps frames per second, touching the material only when the frame changes.
 */
using UnityEngine;

public class AnimatedTextureUVs : MonoBehaviour
{
    public int _uvTieX = 1;
    public int _uvTieY = 1;
    public int _fps = 10;

    Vector2 _size;
    Renderer _myRenderer;
    int _lastIndex = -1;

    void Start ()
    {
	    _size = new Vector2(1f / _uvTieX, 1f / _uvTieY);
	    
	    _myRenderer = GetComponent<Renderer>();
	    
	    if(_myRenderer == null)
	        enabled = false;
	}

    void Update () 
    {
        int index = (int)(Time.timeSinceLevelLoad * _fps) % (_uvTieX * _uvTieY);

        if(index != _lastIndex)
	    {
	        int u = index % _uvTieX;
	        int v = index / _uvTieX;

	        // For a 4 by 2 grid, index 5 gives u 1, v 1 and offset (0.25, 0); rows are counted
	        // down from the top of the texture.
	        Vector2 offset = new Vector2(u * _size.x, 1.0f - _size.y - v * _size.y);
	
	        _myRenderer.material.SetTextureOffset("_MainTex", offset);
	        _myRenderer.material.SetTextureScale("_MainTex", _size);

	        _lastIndex = index;
        }

	}

}
