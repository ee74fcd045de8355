/*
 * Orbits the object around its parent's position, about Y when y is set, else X when x is set,
 * else Z, while spinning it about its own Y axis; entering a trigger named LicenseCheckTrigger
 * reruns StartDialog.CheckLicense.
 */
using UnityEngine;

public class move : MonoBehaviour {

    public float speed = 1.0f;
    public bool y=true;
    public bool x=true;

    // Use this for initialization
    void Start () {
	
	}

    // Update is called once per frame

    void Update ()
    {
           SubUpdate();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.name == "LicenseCheckTrigger")
        {
            if (Application.isEditor)
                Debug.Log("OnTriggerEnter(LicenseCheckTrigger): CheckLicense");
            StartDialog.CheckLicense();
        }
    }

    void SubUpdate()
    {
        // The orbit turns speed times 15 degrees per second; at speed 1 and 60 fps that is about
        // 0.25 degrees a frame.
        if (y)
            transform.RotateAround(gameObject.transform.parent.transform.position, new Vector3(0, 1f, 0), speed * 15 * Time.smoothDeltaTime);
        else
            if (x)
            transform.RotateAround(gameObject.transform.parent.transform.position, new Vector3(1f, 0, 0), speed * 15 * Time.smoothDeltaTime);
        else transform.RotateAround(gameObject.transform.parent.transform.position, new Vector3(0, 0, 1f), speed * 15 * Time.smoothDeltaTime);

        transform.Rotate(0, 15 * Time.smoothDeltaTime, 0);
    }


}
