/*
 * Statistic definitions grouped into id-named categories inside one asset; each stat's flags
 * select whether it is counted per run, in a row, or accumulated.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ObroVik
{
    [Serializable]
    public class ScriptableStat
    {
        public string id;
        public bool countPerRun;
        public bool countInRow;
        public bool countAccumulate;
    }
 
    [Serializable]
    public class ScriptableStatCategory
    {
        public string id;
        [SerializeField] public List<ScriptableStat> stats;
    }

    [CreateAssetMenu(fileName = "StatisticsData", menuName = "ObroVik/Statistics Data")]
    public class ScriptableStatistics : ScriptableObject
    {
        [SerializeField] public List<ScriptableStatCategory> statCategories;
    }
}
