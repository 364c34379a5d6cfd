/*
 * Copies a stat's id and its three counting flags into a mutable record. The three value fields
 * start at zero, and nothing here sets them.
 */
using UnityEngine;
namespace ObroVik {
    public class StatData {
        public string id;
        public bool countPerRun;
        public bool countInRow;
        public bool countAccumulate;
        public int runValue;
        public int runInRowValue;
        public int accumulatedValue;

        public StatData(ScriptableStat stat) {
            id = stat.id;
            countPerRun = stat.countPerRun;
            countInRow = stat.countInRow;
            countAccumulate = stat.countAccumulate;
        }
    }
}
