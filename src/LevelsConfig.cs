/*
 * Asset, created from the asset menu, that holds the list of level records; the list starts empty
 * instead of null.
 */
using UnityEngine;
using System.Collections.Generic;
using ObroVik;
 
[CreateAssetMenu(fileName = "LevelsConfig", menuName = "ObroVik/Levels Data", order = 1)]
public class LevelsConfig : ScriptableObject
{
    [SerializeField] 
    public List<LevelConfig> levels = new List<LevelConfig>();
}
