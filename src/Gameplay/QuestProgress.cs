/*
 * Orders a quest's progress from not started, through in progress, to finished. NotStarted is the
 * default value.
 */
using UnityEngine;

namespace Gameplay {
    public enum QuestProgress
    {
        NotStarted,
        InProgress,
        Finished
    }
}
