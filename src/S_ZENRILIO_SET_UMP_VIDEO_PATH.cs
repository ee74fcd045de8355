/*
 * At Start, points the Universal Media Player on this object at the configured screensaver video
 * URL, enables it and starts playback.
 */
using UnityEngine;

public class S_ZENRILIO_SET_UMP_VIDEO_PATH : MonoBehaviour {

	void Start () {
        this.GetComponent<UniversalMediaPlayer>().Path = S_ZENRILIO_IVR_CFG.screensaverVideoUrl;
        this.GetComponent<UniversalMediaPlayer>().enabled = true;

        this.GetComponent<UniversalMediaPlayer>().Play();
    }

	void Update () {
	
	}
}
