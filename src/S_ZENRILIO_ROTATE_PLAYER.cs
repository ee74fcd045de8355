using UnityEngine;


public class S_ZENRILIO_ROTATE_PLAYER : MonoBehaviour
{
    public GameObject cameraRig;
    public GameObject playerEyes;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Turns the whole rig about the eyes' position, so the view swings in place instead of around
    /// the rig origin; value is in degrees.
    /// </summary>
    public void rotatePlayer(float value){
        cameraRig.transform.RotateAround(playerEyes.transform.position, transform.up, value);

    }
}
