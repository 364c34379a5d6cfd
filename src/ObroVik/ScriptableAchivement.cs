/*
 * Serializable achievement record with an id, a description, a target value and qualifiers shown
 * as Inspector fields.
 */
using System;
using UnityEngine;

namespace ObroVik
{
    [Serializable]
    public class ScriptableAchivement
    {
        public string id;
        public string description;
        public int value;
        public int inLevel;
        public bool inARow;
        [Header("Other")]
        public bool inRun;
    }
}
