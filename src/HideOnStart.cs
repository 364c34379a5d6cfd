/*
 * Deactivates its own game object when its Start runs.
 */
using UnityEngine;

public class HideOnStart : MonoBehaviour {
	private void Start() {
		gameObject.SetActive (false);
	}
}
