/*
 * Cycles background images by cloning one every 10 seconds, starting after one second, and
 * destroying each clone 15 seconds later, so consecutive slides overlap for five seconds.
 */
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

    /// <summary>
    /// Indices run 2, 1, 0 first and then 4, 3, 2, 1, 0 repeatedly, since dropping below zero
    /// resets to 4, so bgImages needs at least five entries.
    /// </summary>
    public void CurrentSlide()
    {
        if (currentSlide < 0)
        {
            currentSlide = 4;
            Image clone = Instantiate(bgImages[currentSlide],
                new Vector3(-95, 0, 0), Quaternion.identity);

            clone.transform.SetParent(gameObject.transform);
            StartCoroutine(WaitToDeletCurrentSlide(clone));
            currentSlide--;
        }
        else
        {
            Image clone = Instantiate(bgImages[currentSlide],
                new Vector3(-95, 0, 0), Quaternion.identity);
            clone.transform.SetParent(gameObject.transform);
            StartCoroutine(WaitToDeletCurrentSlide(clone));
            currentSlide--;
        }
    }

    IEnumerator WaitToDeletCurrentSlide(Image slide)
    {
        yield return new WaitForSeconds(15.0f);
        Destroy(slide.gameObject);
        Debug.Log("Delet");
    }
}
