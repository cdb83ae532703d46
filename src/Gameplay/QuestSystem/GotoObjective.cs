/*
 * Objective completed by reaching a place. Once initialized, it listens for goto triggers and
 * evaluates when the reported place has the same Id as its own PlaceData.
 */
using UnityEngine;
using Utility;

namespace Gameplay.QuestSystem
{
    [CreateAssetMenu(fileName = "newGotoObjective", menuName = "Calvomex/QuestSystem/QuestObjective/GotoObjective")]
    public class GotoObjective : QuestObjective
    {
        [Tooltip("Place of the GotoObjective that must be visited.")]
        public PlaceData PlaceData;
        
        public override void Initialize()
        {
            if (initialized)
            {
                return;
            }

            // Subscribing happens before base.Initialize sets initialized. Completion then calls
            // Terminate, which removes this listener.
            MonoBehaviourSingleton<QuestEventSystem>.Instance.GotoTriggerEvent += OnGotoObjectiveListen;
            base.Initialize();
        }

        protected override void Terminate()
        {
            MonoBehaviourSingleton<QuestEventSystem>.Instance.GotoTriggerEvent -= OnGotoObjectiveListen;
        }

        public void OnGotoObjectiveListen(PlaceData placeData)
        {
            // Places are matched by Id, so two PlaceData assets that share an Id count as the same
            // place.
            if (PlaceData.Id == placeData.Id)
            {
                Evaluate();
            }
        }
    }
}
