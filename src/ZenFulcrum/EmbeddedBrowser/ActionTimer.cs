/*
 * Fires the actions once, on the first entry of a collider carrying PlayerInventory, in array
 * order. Each delay counts from the previous action, so delays 1 and 2 fire at 1 s and 3 s.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace ZenFulcrum.EmbeddedBrowser {
/**
 * Trigger some random actions after the player enters an area.
 */
public class ActionTimer : MonoBehaviour {

	public TimedAction[] thingsToDo;

	private bool triggered = false;

	public void OnTriggerEnter(Collider other) {
		if (triggered) return;
		if (!other.GetComponent<PlayerInventory>()) return; //not the player

		triggered = true;
		StartCoroutine(DoThings());

	}

	private IEnumerator DoThings() {
		for (int idx = 0; idx < thingsToDo.Length; ++idx) {
			yield return new WaitForSeconds(thingsToDo[idx].delay);
			thingsToDo[idx].action.Invoke();
		}
	}

	[System.Serializable]
	public class TimedAction {
		public float delay;
		public UnityEvent action;
	}
}
}
