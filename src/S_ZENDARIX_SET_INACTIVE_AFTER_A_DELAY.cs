/*
 * Hides its own GameObject ten seconds after Start by deactivating it from a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class S_ZENDARIX_SET_INACTIVE_AFTER_A_DELAY : MonoBehaviour 
{
	private void Start()
	{
		StartCoroutine(setInactiveAfterDelay());
	}

	IEnumerator setInactiveAfterDelay()
	{
		yield return new WaitForSeconds(10);
		this.gameObject.SetActive(false);
	}
}
