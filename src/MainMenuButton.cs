/*
 * Closes and disposes the database manager, then loads the scene at build index zero.
 */
using UnityEngine;
using SimpleSQL;
using UnityEngine.SceneManagement;

public class MainMenuButton : MonoBehaviour
{
    public SimpleSQLManager dbManager;
    public void MainMenu() {
        dbManager.Close();
        dbManager.Dispose();
        SceneManager.LoadScene(0);
    }

    
}
