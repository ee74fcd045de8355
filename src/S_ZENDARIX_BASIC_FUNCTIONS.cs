/*
 * Public wrappers that quit the application or load a scene by its name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class S_ZENDARIX_BASIC_FUNCTIONS : MonoBehaviour {
	public void QuitApplication() {
		Application.Quit();
	}
	public void changeScene(string sceneName) {
		SceneManager.LoadScene(sceneName);
	}

}
