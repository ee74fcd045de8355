using UnityEngine;

namespace ZenFulcrum.EmbeddedBrowser {
public class CoinPickup : MonoBehaviour {
	/** How fast to spin the coin, because why not? */
	public float spinSpeed = 20;

	private Transform coinVis;

	public bool isMassive;
	// Use this for initialization
	public void Start () {
		// Requires a child named "Vis". Only that child spins, and this object's trigger does not
		// move.
		coinVis = transform.Find("Vis");
	}
	
	// Update is called once per frame
	public void Update () {
		//Spinning is fun.
		coinVis.transform.rotation *= Quaternion.AngleAxis(Time.deltaTime*spinSpeed, Vector3.up);
	}

	public void OnTriggerEnter(Collider other) {
		PlayerInventory inv = other.GetComponent<PlayerInventory>();
		if (!inv) return; //player didn't hit it

		// A massive coin loads the browse level instead of counting as a coin. The coin is
		// destroyed in both cases.
		if (isMassive)
		{
			HUDManager.Instance.LoadBrowseLevel(false);
		}
		else
		{
			inv.AddCoin();
		}

		Destroy(gameObject);
	}
}
}
