using UnityEngine;
using VRTK;

public class S_ZENRILIO_SCALE_FOR_GLTF : MonoBehaviour
{
    public Vector3 originalSize;
    public float sizeMultiplicator;
    public Vector3 newSize;

    public bool sizeSet;



    // Start is called before the first frame update
    void Start()
    {
        // Fixed at tenfold; the base scale is read once here, so later scale changes by other code
        // are lost on the next switch.
        sizeMultiplicator = 10;
        originalSize = this.transform.localScale;
        newSize = originalSize * sizeMultiplicator;
        


    }




    public void setNewSize(){
        this.transform.localScale = newSize;
    }

    public void setOriginalSize(){
        this.transform.localScale = originalSize;
    }




}
