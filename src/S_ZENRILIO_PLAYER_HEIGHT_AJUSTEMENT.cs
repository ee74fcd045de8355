using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Moves this object vertically from a slider that is given in centimetres.
/// </summary>
public class S_ZENRILIO_PLAYER_HEIGHT_AJUSTEMENT : MonoBehaviour
{
    public Text UIvalue;
    
    // Start is called before the first frame update
    void Start()
    {
        UIvalue.text = "+ 0 cm";
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void updateHeight(GameObject go)
    {
        // The slider value becomes the absolute Y in metres, so a value of 25 puts the object at y
        // = 0.25, not 0.25 above its current height.
        this.transform.position = new Vector3(this.transform.position.x, go.GetComponent<Slider>().value / 100, this.transform.position.z);

        // Text indicator
        if (go.GetComponent<Slider>().value >= 0)
        {
            UIvalue.text = "+ " + go.GetComponent<Slider>().value + " cm";
        }
        else
        {
            UIvalue.text = "" + go.GetComponent<Slider>().value + " cm";
        }
    }
}
