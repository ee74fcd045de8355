/*
 * A player row with an auto-incremented key, a name, a kill total and points.
 */
using UnityEngine;
using SimpleSQL;

public class PlayerStats
{
    [PrimaryKey, AutoIncrement]
    public int PlayerID { get; set; }
    public string PlayerName { get; set; }
    public int TotalKills { get; set; }
    public int Points { get; set; }
}
