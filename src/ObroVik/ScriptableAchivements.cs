/*
 * Asset, created from the asset menu, that stores the achievement events, each with its own list
 * of achievements.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObroVik
{
    [CreateAssetMenu(fileName = "AchivementsData", menuName = "ObroVik/Achivements Data")]
    public class ScriptableAchivements : ScriptableObject
    {
        [SerializeField] public List<ScriptableAchivementEvent> events;
    }
}
