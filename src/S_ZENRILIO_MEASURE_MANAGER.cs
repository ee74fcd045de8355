/*
 * Builds two-point distance measures in world space. Each AddPointPosition call made while
 * CanCreateLine is set drops a pin, and the second call draws a cyan line with a marker cube and
 * the rounded distance written on both sides. The line step then clears the points and turns
 * CanCreateLine off, so each new measure needs the flag set again; RemoveLine cancels a measure
 * that has only one point. All pins, lines and markers go under measureContainer, so
 * deleteAllMeasures removes them all at once. The static field gives other scripts access to the
 * instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class S_ZENRILIO_MEASURE_MANAGER : MonoBehaviour
{

    public GameObject measureContainer;

    public GameObject startMeasureButton, deleteMeasureButton;

    /// <summary>
    /// Set in Awake; with several instances, the last one to wake is the one stored.
    /// </summary>
    public static S_ZENRILIO_MEASURE_MANAGER measureManager;
    public bool CanCreateLine;
    /// <summary>
    /// Holds zero or one point between calls, because the second point triggers the line and the
    /// list is cleared.
    /// </summary>
    [HideInInspector] public List<Vector3> pointPositions;
    
    private GameObject lineCreated;
    public GameObject pinPrefab;
    public Material measureLineMat, textMeshMaterial;
    public Font textMeshMaterialFont;

    [HideInInspector]
    public GameObject pinPointer;


    /// <summary>
    /// Applies to every pin made after SetPinOrientation, until it is called again.
    /// </summary>
    private Quaternion pinOrientation = Quaternion.identity;
    /// <summary>
    /// Keeps pins from all measures in order, so the last entry is the newest pin.
    /// </summary>
    private List<GameObject> pinCreated;

    public S_ZENRILIO_GET_VIVE_STATUS S_ZENRILIO_GET_VIVE_STATUS;



    private void Awake()
    {
        measureManager = this;
    }



    void Start()
    {
        pinCreated = new List<GameObject>();

        // Created in Start, so calls that need the container must come after Start.
        measureContainer = new GameObject("measureContainer");

        
    }


    



    public void SetPinOrientation(Vector3 normal)
    {
        // Turns the pin's up axis onto the surface normal; a normal of (1,0,0) lays the pin on its
        // side.
        pinOrientation = Quaternion.FromToRotation(Vector3.up, normal);
    }
    public void AddPointPosition(Vector3 point)
    {
        if(CanCreateLine)
        {
            if (pointPositions == null || pointPositions.Count == 0)
            {
                pointPositions = new List<Vector3>();

            }

            //create
            pointPositions.Add(point);
            CreatePin(point);

            // The prompt is set only for these four languages; any other language leaves the text
            // as it was.
            if (pointPositions.Count == 1)
            {
                if (I2.Loc.LocalizationManager.CurrentLanguage == "English")
                {
                    S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.SetTextInfo("Choose the second point");
                }
                if (I2.Loc.LocalizationManager.CurrentLanguage == "French")
                {
                    S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.SetTextInfo("Choisissez le second point");
                }
                if (I2.Loc.LocalizationManager.CurrentLanguage == "German")
                {
                    S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.SetTextInfo("Wählen Sie den zweiten Punkt");
                }
                if (I2.Loc.LocalizationManager.CurrentLanguage == "Spanish")
                {
                    S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.SetTextInfo("Elige el segundo punto");
                }




            }
            else
            {
                // Only the first two points are used, and the list never holds more by the time
                // this runs.
                CreateLine(pointPositions[0], pointPositions[1]);


                startMeasureButton.SetActive(true);
                deleteMeasureButton.SetActive(true);




            }
        }







    }

    public void ClearAllPointPosition()
    {
        pointPositions.Clear();
        pointPositions = new List<Vector3>();
    }


    public void RemoveLine()
    {
        // Drops a measure left with only its first point, pin included, so that the next measure
        // starts afresh; finished measures stay until deleteAllMeasures. As a finished line does,
        // it clears the prompt and shows the start button again.
        if (pointPositions != null && pointPositions.Count == 1)
        {
            // The newest pin belongs to the half-made measure, so only that pin is removed.
            Destroy(pinCreated[pinCreated.Count - 1]);
            pinCreated.RemoveAt(pinCreated.Count - 1);
            ClearAllPointPosition();
        }
        S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.SetTextInfo("");
        S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.startMeasureButton.SetActive(true);
        CanCreateLine = false;
    }


    public void deleteAllMeasures()
    {
        // Destroy takes effect at the end of the frame. The new container exists at once, so
        // anything created after this call goes into it.
        Destroy(measureContainer);


        measureContainer = new GameObject();
        measureContainer.name = "measureContainer";
    }



    private void CreatePin(Vector3 position)
    {

        // An empty or null list is replaced with a new one before the pin is added.
        if (pinCreated == null || pinCreated.Count == 0)
        {
            pinCreated = new List<GameObject>();

        }

        // Instantiates the prefab at the point with the current pin orientation.
        GameObject pin = Instantiate(pinPrefab, position, pinOrientation);
        pinCreated.Add(pin);

        pin.transform.SetParent(measureContainer.transform);
    }

    private void CreateLine(Vector3 p1, Vector3 p2)
    {
        //Create new Line
        GameObject line = new GameObject("line");
        LineRenderer lineRendererCreated = line.AddComponent<LineRenderer>();
        lineRendererCreated.material = measureLineMat;


        Color c = new Color(0.08f, 0.92f, 0.96f);
        lineRendererCreated.startColor = c;
        lineRendererCreated.endColor = c;
        lineRendererCreated.widthMultiplier = 0.02f;
        lineRendererCreated.positionCount = 2;

        lineRendererCreated.SetPosition(0, p1);
        lineRendererCreated.SetPosition(1, p2);

        // Ten texture repeats per unit of length, so points 1.5 apart give a scale of 15. Reading
        // materials gives this line its own material copy, so measureLineMat is left unchanged.
        float tiling = Vector3.Distance(p1, p2) * 10;
        lineRendererCreated.materials[0].mainTextureScale = new Vector2(tiling, 1);

        lineCreated = line;


        float distance = Vector3.Distance(p1, p2);
        //round distance
        distance = (float)Math.Round(distance, 2);




        GameObject centerPoint = new GameObject("centerPoint");
        centerPoint.transform.position = (p1 + p2) / 2;
        // LookAt points the center's z axis along the line, so the cube's 0.2 length runs along
        // the measure, raised 0.07 above it.
        centerPoint.transform.LookAt(p2);


        GameObject markerVertiCalLine = GameObject.CreatePrimitive(PrimitiveType.Cube);
        markerVertiCalLine.transform.SetParent(centerPoint.transform);
        markerVertiCalLine.transform.localPosition = new Vector3(0, 0.07f, 0);
        markerVertiCalLine.transform.localEulerAngles = new Vector3(0, 0, 0);
        markerVertiCalLine.transform.localScale = new Vector3(0.02f, 0.1f, 0.2f);
        // A new Standard material is made for each measure.
        Material markerMat = new Material(Shader.Find("Standard"));
        markerMat.color = new Color(0.08f, 0.92f, 0.96f);
        markerVertiCalLine.gameObject.GetComponent<Renderer>().material = markerMat;



        GameObject info = new GameObject("MeasureInfo");
        TextMesh txtMesh = info.AddComponent<TextMesh>();
        info.transform.SetParent(markerVertiCalLine.transform);
        info.transform.localScale = new Vector3(0.2f, 0.4f, 0.4f);
        // In cube space x = ±0.6 becomes ±0.012 in world space, because the cube is 0.02 wide.
        // That places each label just past the cube's 0.01 half-width.
        info.transform.localPosition = new Vector3(-0.6f, 0f, 0f);
        info.transform.localEulerAngles = new Vector3(0f, -90f, 0f);
        txtMesh.anchor = TextAnchor.MiddleCenter;
        txtMesh.font = textMeshMaterialFont;
        // ToString uses the current culture, so 1.23 may show as "1,23".
        txtMesh.text = distance.ToString();
        txtMesh.gameObject.GetComponent<Renderer>().material = textMeshMaterial;
        
        // The copy keeps the -90° turn, and the original is then set to 90°, so the two labels
        // face opposite sides.
        GameObject info2 = Instantiate(info, markerVertiCalLine.transform);
        info2.transform.localPosition = new Vector3(0.6f, 0f, 0f);

        info.transform.localEulerAngles = new Vector3(0f, 90f, 0f);



        line.transform.SetParent(measureContainer.transform);
        centerPoint.transform.SetParent(measureContainer.transform);




        
        


        S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.SetTextInfo("");


        S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.startMeasureButton.SetActive(true);


        // Clearing the points here lets the next measure start from its first point.
        ClearAllPointPosition();

        CanCreateLine = false;
        // The UI pointer comes back only when both controllers are detected.
        if (S_ZENRILIO_GET_VIVE_STATUS.isLeftControllerDetected == true && S_ZENRILIO_GET_VIVE_STATUS.isRightControllerDetected == true)
        {
            S_ZENRILIO_UI_INTERACTIONS.myUiInteractions.ActivateUIPointer();
        }









    }



}
