/*
 * Keeps a static reference to the latest awakened instance and opens or closes a panel. Opening
 * hides the open button and sets timeScale to 0; closing sets it back to 1.
 */
using TabTale;
using ObroVik;
using UnityEngine;
using UnityEngine.UI;

public class DebugData : MonoBehaviour {
	public static DebugData Inst;
	public GameObject panel;
	public Button openPanelButton;

	private void Awake() {
		Inst = this;
	}

	void Start () {
		
		
	}

	private void OnDestroy() {
		
	}


	public void OpenPanel() {
		panel.SetActive(true);
		openPanelButton.gameObject.SetActive(false);
		Time.timeScale = 0;
	}

	public void ClosePanel() {
		panel.SetActive(false);
		openPanelButton.gameObject.SetActive(true);
		Time.timeScale = 1;
	}
}
