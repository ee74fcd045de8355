/*
 * Logs, for each listed slash-separated path that begins with currentPath, its segment at index
 * currentLevel; this runs at start and again whenever valid is switched on.
 */
using UnityEngine;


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
            // For example "a/b/c" with currentLevel 1 and currentPath "a" logs "b".
            string[] thisPath = allThePath[i].Split(delimiter);

            // A path with fewer than currentLevel + 1 segments has no segment at that level and is
            // skipped.
            string currentPathFile = thisPath.Length > currentLevel ? thisPath[currentLevel] : null;

            if (currentPathFile != null && allThePath[i].StartsWith(currentPath))
            {
                Debug.Log(currentPathFile);
            }

        }


    }

    void Update()
    {

        if (valid)
        {
            // Clearing valid first makes it a one-shot trigger: one listing per switch.
            valid = false;
            showCurrentLevelNames();

        }


    }


}
