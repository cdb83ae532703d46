using Gameplay.Character.Common;
using Gameplay.Dialogue;
using UnityEngine;
using Utility;

namespace Gameplay.Character.NPC
{
    /// <summary>
    /// Holds the NPC's settings and state: it turns to the player and talks, and goes back to idle
    /// when DialogueEventSystem reports the end of a dialogue with this NPC.
    /// </summary>
    public class NPCController : MonoBehaviour
    {
        public NPCSettings NPCSettings;
        /// <summary>
        /// Can be null, then state changes play no animation.
        /// </summary>
        [SerializeField] private Animator animator;

        public StateType State { get; private set; }

        private void Start()
        {
            MonoBehaviourSingleton<DialogueEventSystem>.Instance.DialogueEndEvent += OnDialogueEnd;
        }

        private void OnApplicationQuit()
        {
            MonoBehaviourSingleton<DialogueEventSystem>.Instance.DialogueEndEvent -= OnDialogueEnd;
        }

        /// <summary>
        /// Returns false while already talking. Otherwise turns toward the position on the
        /// horizontal plane and enters Talk.
        /// </summary>
        public bool TryEnterTalkState(Vector3 position)
        {
            if (State == StateType.Talk)
            {
                return false;
            }

            Vector3 direction = position - transform.position;
            direction.y = 0;
            if (direction != Vector3.zero)
            {
                transform.rotation = Quaternion.LookRotation(direction);
            }

            ChangeState(StateType.Talk);
            return true;
        }

        private void OnDialogueEnd(NPCSettings settings)
        {
            if (settings.Id == NPCSettings.Id)
            {
                ChangeState(StateType.Idle);
            }
        }

        private void ChangeState(StateType state)
        {
            State = state;
            if (animator != null)
            {
                animator.Play($"{state}");
            }
        }
    }
}
