/*
 * Serializable reward entry: a payout kind, an amount, and a chance weight used for random
 * selection.
 */
using System;
using UnityEngine;

namespace ObroVik
{
    [Serializable]
    public class ScriptableReward
    {
        public enum Type
        {
            Undefined,
            Coins,
            Energy
        }

        public Type type;
        public int value;
        public int chance;
    }
}
