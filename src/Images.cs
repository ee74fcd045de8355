/*
 * A table row holding an image's raw bytes under an integer primary key.
 */
using System;
using UnityEngine;
using SimpleSQL;


public class Images
{
    [PrimaryKey]
    public int ID { get; set; }
    public Byte[] ImageData { get; set; }
}
