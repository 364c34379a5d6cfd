/*
 * An asset that holds the single version string of the build.
 */
using UnityEngine;

namespace ObroVik.WordSandwich.Data {
    public class VersionData : ScriptableObject {
        public string version;
    }
}
