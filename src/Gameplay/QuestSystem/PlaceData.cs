/*
 * Asset naming a place by Id and Name. Goto triggers and goto objectives match places by this Id.
 */
using UnityEngine;

namespace Gameplay.QuestSystem
{
    [CreateAssetMenu(fileName = "newPlaceData", menuName = "Calvomex/QuestSystem/TriggerData/PlaceData")]
    public class PlaceData : ScriptableObject
    {
        [Utils.ScriptableObjectId]
        public string Id;
        public string Name;
    }
}
