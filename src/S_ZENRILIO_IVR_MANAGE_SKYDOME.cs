/*
 * Drives a TOD_Sky component on SkyDome from UI sliders for compass rotation, hour of day, month
 * and day of year, and shows each value as text. Start sets the hour to 12 and the day of year to
 * 150, then pushes both to the sky and to their labels. ConvertDayToDayMonth turns the day slider
 * into a calendar day and month using fixed month lengths with a 28-day February.
 */
using UnityEngine;
using UnityEngine.UI; 

public class S_ZENRILIO_IVR_MANAGE_SKYDOME : MonoBehaviour
{

    [Header("Sun North")]
    public Slider sunNorthSlider;
    public Text sunNorthTxt;

    [Header("Sun Day Time")]
    public Slider sunTimeSlider;
    public Text sunTimeTxt;

    [Header("Sun Month")]
    public Slider sunMonthSlider;
    public Text sunMonthTxt;

    [Header("Sun Day")]
    public Slider sunDaySlider;
    public Text sunDayTxt;

    public GameObject SkyDome;

    // Start is called before the first frame update
    void Start()
    {
        sunTimeSlider.value = 12;
        updateSunTime();

        sunDaySlider.value = 150;
        updateSunDay();

    }

    /// <summary>
    /// Takes the slider's own GameObject and turns SkyDome about the vertical axis by its value in
    /// degrees; the other two axes are set to zero.
    /// </summary>
    public void updateSunNorth(GameObject go) {
        Debug.Log("North Value : " + go.GetComponent<Slider>().value);
        SkyDome.transform.rotation = Quaternion.Euler(0, go.GetComponent<Slider>().value, 0);
    }




    /// <summary>
    /// The integer part gives the hours and the fraction times 60 gives the minutes, so a value of
    /// 14.25 shows as "14:15".
    /// </summary>
    public void updateSunTime() {
        SkyDome.GetComponent<TOD_Sky>().Cycle.Hour = sunTimeSlider.value;

        float hours = Mathf.Floor(sunTimeSlider.value);
        float minutes = (sunTimeSlider.value % 1) * 60; // Convert fraction part to minutes

        sunTimeTxt.text =  hours.ToString("00")+":"+minutes.ToString("00");

    }
    /// <summary>
    /// The slider is first rounded to a whole day of year. A value outside 1 to 365 throws before
    /// the label or the sky changes.
    /// </summary>
    public void updateSunDay() {
        int day, month;

        ConvertDayToDayMonth(Mathf.RoundToInt(sunDaySlider.value), out day, out month);

        sunDayTxt.text = day.ToString("00")+"/"+month.ToString("00");

        SkyDome.GetComponent<TOD_Sky>().Cycle.Day  = day;
        SkyDome.GetComponent<TOD_Sky>().Cycle.Month = month;
    }

    /// <summary>
    /// Subtracts each month's length in turn until the rest fits in the current month. For 150 it
    /// takes off 31, 28, 31 and 30, which leaves 30 in the fifth month, so the result is day 30,
    /// month 5.
    /// </summary>
    public static void ConvertDayToDayMonth(int dayOfYear, out int day, out int month)
    {
        if (dayOfYear < 1 || dayOfYear > 365)
        {
            throw new System.ArgumentException("Day of year must be between 1 and 365.");
        }

        int[] daysInMonth = { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
        month = 0;
        day = dayOfYear;

        for (int i = 0; i < daysInMonth.Length; i++)
        {
            if (day <= daysInMonth[i])
            {
                month = i + 1;
                break;
            }
            day -= daysInMonth[i];
        }
    }






    /// <summary>
    /// The sky gets the rounded month, but the label changes only when the slider value is exactly
    /// a whole number from 1 to 12.
    /// </summary>
    public void updateSunMonth() {
        
        SkyDome.GetComponent<TOD_Sky>().Cycle.Month = Mathf.RoundToInt(sunMonthSlider.value);

        if (sunMonthSlider.value == 1) { sunMonthTxt.text = "MOIS : JANVIER"; }
        if (sunMonthSlider.value == 2) { sunMonthTxt.text = "MOIS : FEVRIER"; }
        if (sunMonthSlider.value == 3) { sunMonthTxt.text = "MOIS : MARS"; }
        if (sunMonthSlider.value == 4) { sunMonthTxt.text = "MOIS : AVRIL"; }
        if (sunMonthSlider.value == 5) { sunMonthTxt.text = "MOIS : MAI"; }
        if (sunMonthSlider.value == 6) { sunMonthTxt.text = "MOIS : JUIN"; }
        if (sunMonthSlider.value == 7) { sunMonthTxt.text = "MOIS : JUILLET"; }
        if (sunMonthSlider.value == 8) { sunMonthTxt.text = "MOIS : AOUT"; }
        if (sunMonthSlider.value == 9) { sunMonthTxt.text = "MOIS : SEPTEMBRE"; }
        if (sunMonthSlider.value == 10) { sunMonthTxt.text = "MOIS : OCTOBRE"; }
        if (sunMonthSlider.value == 11) { sunMonthTxt.text = "MOIS : NOVEMBRE"; }
        if (sunMonthSlider.value == 12) { sunMonthTxt.text = "MOIS : DECEMBRE"; }

    }
}
