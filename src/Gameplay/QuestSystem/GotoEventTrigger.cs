/*
 * Trigger volume that reports its PlaceData to the quest event system whenever a collider tagged
 * Player enters it, so goto objectives can match the place.
 */
using UnityEngine;
using Utility;

namespace Gameplay.QuestSystem
{
    public class GotoEventTrigger : MonoBehaviour
    {
        public PlaceData PlaceData;

        private void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.CompareTag("Player"))
            {
                MonoBehaviourSingleton<QuestEventSystem>.Instance.OnGotoTrigger(PlaceData);
            }
        }
    }
}
