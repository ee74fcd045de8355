/*
 * Each frame, puts this object on the target's position and eases only its yaw toward the
 * target's, with pitch and roll held at zero.
 */
using UnityEngine;

public class S_ZENRILIO_FOLLOW_SMOOTH : MonoBehaviour {

    public Transform target;
    public float smoothTime = 2f;
    private Vector3 velocity = Vector3.zero;
    /// <summary>
    /// Kept between frames because SmoothDampAngle uses it to carry angular speed from one frame to
    /// the next.
    /// </summary>
    private float yVelocity = 0.0F;

    // Update is called once per frame
    void Update () {

        transform.position = target.position;

       

        // SmoothDampAngle takes the shortest way around 360, so turning from 350° to 10° moves 20°
        // and not 340°.
        float angle = Mathf.SmoothDampAngle(transform.eulerAngles.y, target.eulerAngles.y, ref yVelocity, smoothTime);
        transform.eulerAngles = new Vector3(0, angle, 0);
    }
}
