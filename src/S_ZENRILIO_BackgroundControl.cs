using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class S_ZENRILIO_BackgroundControl : MonoBehaviour
{
    public Image[] bgImages;

    private int currentSlide = 2;

    // Start is called before the first frame update
    void Start()
    {
        InvokeRepeating("CurrentSlide", 1, 10);
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void CurrentSlide()
    {
        if (currentSlide < 0)
        {
            currentSlide = 4;
            Image clone = Instantiate(bgImages[currentSlide],
                new Vector3(-95, 0, 0), new Quaternion(0, 0, 0, 0));

            clone.transform.SetParent(gameObject.transform);
            StartCoroutine(WaitToDeletCurrentSlide());
            currentSlide--;
        }
        else
        {
            Image clone = Instantiate(bgImages[currentSlide],
                new Vector3(-95, 0, 0), new Quaternion(0, 0, 0, 0));
            clone.transform.SetParent(gameObject.transform);
            StartCoroutine(WaitToDeletCurrentSlide());
            currentSlide--;
        }
    }

    IEnumerator WaitToDeletCurrentSlide()
    {
        yield return new WaitForSeconds(15.0f);
        bgImages[currentSlide + 2].gameObject.SetActive(false);
        Debug.Log("Delet");
    }
}
