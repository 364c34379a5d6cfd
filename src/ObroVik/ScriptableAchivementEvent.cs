/*
 * Groups achievement records under one event id, so one event can carry several achievements.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ObroVik
{
    [Serializable]
    public class ScriptableAchivementEvent
    {
        public string id;
        [SerializeField] public List<ScriptableAchivement> achivements;
    }
}
