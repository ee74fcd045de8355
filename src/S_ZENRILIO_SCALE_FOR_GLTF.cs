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
        // Fixed at tenfold; the base scale is read once, here or at the first switch when that
        // comes first (an inactive object's Start has not run yet), so later scale changes by
        // other code are lost on the next switch.
        if (sizeSet == true) {
            return;
        }
        sizeMultiplicator = 10;
        originalSize = this.transform.localScale;
        newSize = originalSize * sizeMultiplicator;
        sizeSet = true;
        


    }




    public void setNewSize(){
        Start();
        this.transform.localScale = newSize;
    }

    public void setOriginalSize(){
        Start();
        this.transform.localScale = originalSize;
    }




}
