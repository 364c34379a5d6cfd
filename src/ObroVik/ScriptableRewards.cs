/*
 * Asset that lists the possible rewards; SelectReward picks one at random, weighting each entry by
 * its chance field through the SelectOneWeighted extension.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObroVik
{
    [CreateAssetMenu(fileName = "RewardsData", menuName = "ObroVik/Rewards Data")]
    public class ScriptableRewards : ScriptableObject
    {
        [SerializeField]
        public List<ScriptableReward> items;

        public ScriptableReward SelectReward()
        {
            return items.SelectOneWeighted(r => r.chance);
        }
    }
}
