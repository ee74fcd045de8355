// Stand-in for the Time of Day sky asset (TOD_Sky): it holds the cycle's date and hour; it draws nothing.
using UnityEngine;

public class TOD_CycleParameters
{
    /// <summary>Hour of the day, 0 to 24, with its fraction.</summary>
    public float Hour = 12f;
    public int Day = 1;
    public int Month = 1;
}

public class TOD_Sky : MonoBehaviour
{
    public TOD_CycleParameters Cycle = new TOD_CycleParameters();
}
