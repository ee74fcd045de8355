/*
 * A weapon row with an integer key, float stats, and a type ID alongside its description.
 */
using UnityEngine;
using SimpleSQL;

public class Weapon
{
    [PrimaryKey]
    public int WeaponID { get; set; }
    public string WeaponName { get; set; }
    public float Damage { get; set; }
    public float Cost { get; set; }
    public float Weight { get; set; }
    public int WeaponTypeID { get; set; }
	public string WeaponTypeDescription { get; set; }
}
