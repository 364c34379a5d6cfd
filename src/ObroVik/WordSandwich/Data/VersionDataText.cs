/*
 * Fills the sibling Text component once at start. Debug builds show baseText, the application
 * version, a dot and the version data's value, and release builds show an empty string.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ObroVik.WordSandwich.Data {
	public class VersionDataText : MonoBehaviour {
		#region Variables

		public VersionData versionData;
		public string baseText;

		#endregion Variables

		#region Messages

		private void Start() {
			Text v_text = GetComponent<Text> ();
			if (Debug.isDebugBuild) {
				v_text.text = baseText + Application.version + "." + versionData.version;
			} else {
				v_text.text = string.Empty;
			}
		}

		#endregion Messages
	}
}
