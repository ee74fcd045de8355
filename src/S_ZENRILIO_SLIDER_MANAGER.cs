/*
 * Steps a UI Slider up or down by incrementation. It either clamps at the slider's range ends or,
 * when loop is set, wraps from one end to the other.
 */
using UnityEngine;
using UnityEngine.UI;

public class S_ZENRILIO_SLIDER_MANAGER : MonoBehaviour {

    private float maxValue;
    private float minValue;

    public float incrementation;
    public bool loop;

	// Use this for initialization
	void Start () {
        // The range is cached at Start, so the step methods do not see later changes to the
        // Slider's min or max.
        maxValue = this.GetComponent<Slider>().maxValue;
        minValue = this.GetComponent<Slider>().minValue;
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void addSliderValue() {
        float newValue = this.GetComponent<Slider>().value + incrementation;
        if (!loop) {
            if (newValue > maxValue) {
                this.GetComponent<Slider>().value = maxValue;
            } else {
                this.GetComponent<Slider>().value = newValue;
            }
        } else {
            // Wrapping jumps to the opposite end instead of carrying the remainder: with a range
            // of 0 to 10, a step of 3 and a value of 9, the sum 12 exceeds 10 and the value
            // becomes 0, not 2.
            if (newValue > maxValue) {
                this.GetComponent<Slider>().value = minValue;
            } else {
                this.GetComponent<Slider>().value = newValue;
            }
        }
    }

    public void removeSliderValue () {
        float newValue = this.GetComponent<Slider>().value - incrementation;
        if (!loop) {
            if (newValue < minValue) {
                this.GetComponent<Slider>().value = minValue;
            } else {
                this.GetComponent<Slider>().value = newValue;
            }
        } else {
            // Mirrors the upward case: a step below minValue jumps straight to maxValue.
            if (newValue < minValue) {
                this.GetComponent<Slider>().value = maxValue;
            } else {
                this.GetComponent<Slider>().value = newValue;
            }
        }
    }
}
