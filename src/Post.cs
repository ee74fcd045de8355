/*
 * A plain holder for a post's title and body text.
 */
using UnityEngine;
using UnityEngine.UI;

public class Post
{
    public string title { get; set; }
    public string body { get; set; }
}
