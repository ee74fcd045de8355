// Stand-in for the Universal Media Player asset (UniversalMediaPlayer): it keeps its source and playing state; it plays nothing.
using UnityEngine;

public class UniversalMediaPlayer : MonoBehaviour
{
    public string Path = "";
    public bool IsPlaying { get; private set; }

    public void Play()
    {
        if (string.IsNullOrEmpty(Path))
        {
            Debug.LogWarning("UniversalMediaPlayer: no source to play");
            return;
        }
        IsPlaying = true;
        Debug.Log("UniversalMediaPlayer: playing " + Path);
    }

    void OnDisable() { IsPlaying = false; }
}
