/*
 * A named location with an integer key and a list of its neighbouring locations.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleSQL;

public class Location
{
    [PrimaryKey]
    public int LocationID { get; set; }
    public string LocationName { get; set; }
    public List<Location> AdjacentLocations { get; set; }

    public Location()
    {
        // The list starts empty, so neighbours can be added without a null check.
        AdjacentLocations = new List<Location>();
    }
}
