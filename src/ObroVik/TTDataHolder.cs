/*
 * Inspector container for the game's scriptable data assets and the debug UI prefabs, which
 * TTBehaviour reaches through its cached dataHolder.
 */
namespace ObroVik
{
    using UnityEngine;

    public class TTDataHolder : MonoBehaviour
    {
        [Header("Game Data")]
        public ScriptableHud hudData;
        public ScriptableFlow flowData;
        public ScriptableAchivements achivementsData;
        public ScriptableStatistics statisticsData;
        public ScriptableGeneralData generalData;
        /// <summary>
        /// Working copy that TTBehaviour refills from generalData with CopyFrom during its one-time
        /// reference setup.
        /// </summary>
        public ScriptableGeneralData currentGeneralData;
        public ScriptableSounds soundsData;
        public LevelsConfig levels;

        [Header("Prefabs for debug")]
        public GameObject headerPrefab;
        public GameObject paramFreePrefab;
        public GameObject paramTogglePrefab;

        public void Start()
        {
        }

        protected virtual void Update()
        {
        }
    }
}
