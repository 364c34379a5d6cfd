/*
 * Game-flow switches: skipping the start or end sequence, allowed revives (default 1), and whether
 * pausing is allowed.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "FlowData", menuName = "ObroVik/Flow Data", order = 1)]
public class ScriptableFlow : ScriptableObject
{
    public bool skipStartSequence;
    public bool skipEndSequence;
    public int allowedRevives = 1;
    public bool allowPause = true;
}
