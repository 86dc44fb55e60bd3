/*
 * Plain counters describing a beat-key sequence: total keys, judgements and maximum score, plus
 * counts per key kind (simple, couple, hold) and per follow kind. All start at zero and are filled
 * in by the code that reads the sequence.
 */
using UnityEngine;


using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Movie;


namespace ZaldaDor.DanceMode {
    public class CBeatKeySequenceInfo {
        public int beatKeyCount;
        public int judgeCount;
        public int maxScore;

        public int simpleCount;
        public int coupleCount;
        public int holdCount;

        public int followSphereCount;
        public int followDirectCount;

        public CBeatKeySequenceInfo()
        {
            beatKeyCount = 0;
            judgeCount = 0;
            maxScore = 0;

            simpleCount = 0;
            coupleCount = 0;
            holdCount = 0;

            followSphereCount = 0;
            followDirectCount = 0;
        }
    }
}
