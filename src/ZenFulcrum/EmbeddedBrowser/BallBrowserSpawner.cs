using UnityEngine;


namespace ZenFulcrum.EmbeddedBrowser {
/**
 * A simple example of receiving new window requests from a UI-less Browser to create
 * new browsers.
 */
[RequireComponent(typeof(Browser))]
public class BallBrowserSpawner : MonoBehaviour, INewWindowHandler {

	public Transform spawnPosition;
	public float size;

	public void Start() {
		//register a handler for new window requests
		GetComponent<Browser>().SetNewWindowHandler(Browser.NewWindowAction.NewBrowser, this);
	}

	/// <summary>
	/// Called for each new-window request. Every request spawns a physics sphere carrying its own
	/// UI-less browser.
	/// </summary>
	public Browser CreateBrowser(Browser parent) {
		GameObject ball = GameObject.CreatePrimitive(PrimitiveType.Sphere);
		ball.AddComponent<Rigidbody>();
		ball.transform.localScale = new Vector3(size, size, size);
		// A random offset of up to 0.01 on each axis keeps successive balls from spawning at
		// exactly the same point.
		ball.transform.position = spawnPosition.position + Vector3.one*Random.value*0.01f;
		var browser = ball.AddComponent<Browser>();
		browser.UIHandler = null; //no UI
		browser.Resize(110, 110); //small viewport

		//the browser must not be deleted before initialization completes, so its safe to return now
		//the navigation request will not be acted on until the next frame anyway
		return browser;
	}

}
}
