using UnityEngine;


/// <summary>
/// Logs the path segment at currentLevel for each path that starts with currentPath; setting valid
/// runs it again once.
/// </summary>
public class S_ZENRILIO_TEST_BROWSE_PATH : MonoBehaviour
{
    public string[] allThePath;
    public int currentLevel;
    public string currentPath;
    public bool valid;


    void Start()
    {
        showCurrentLevelNames();




    }

    void showCurrentLevelNames()
    {

        for (int i = 0; i < allThePath.Length; i++)
        {
            char delimiter = '/';
            string[] thisPath = allThePath[i].Split(delimiter);

            // The segment is read before the prefix test, so any path with fewer than currentLevel
            // + 1 segments throws, even one that would be filtered out.
            string currentPathFile = thisPath[currentLevel];

            if (allThePath[i].StartsWith(currentPath))
            {
                Debug.Log(currentPathFile);
            }

        }


    }

    void Update()
    {

        if (valid)
        {
            // Cleared first so that ticking valid in the inspector runs the listing only once.
            valid = false;
            showCurrentLevelNames();

        }


    }


}
