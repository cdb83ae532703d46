/*
 * Base for objects the player can interact with. Subclasses supply OnInteract and IsInteractable,
 * while this class handles the focus prompt and classifies the object by its serialized type.
 * Start fetches the shared pool manager. OnFocus takes a prompt object from it and parents it
 * under the prompt point, and OnFocusOut releases the prompt stored by the most recent OnFocus.
 */
using Gameplay.Interactables;
using UnityEngine;
using UnityEngine.Serialization;

namespace Gameplay.Interaction
{
    [RequireComponent(typeof(CapsuleCollider))]
    public abstract class InteractableBase : MonoBehaviour, IInteractable
    {
        [Header("Interactable Settings")]
        [Tooltip("Empty GameObject that holds the position in which the interactionPrompt should instantiate with.")]
        [SerializeField] private Transform interactionPromptPoint;
        protected GameObject interactionPrompt;
        [SerializeField] private InteractableType type;
        protected GameObjectObjectPoolManager interactionPromptObjectPoolManager;
        
        [HideInInspector] public bool ConfigureAnimations;
        [HideInInspector] public Animator Animator;
        [HideInInspector] public AnimationClip AnimationClip;
        
        #region IInteractable
        
        public abstract void OnInteract(PlayerInteractor interactor);
        public abstract bool IsInteractable();

        public InteractableType Type => type;

        /// <summary>
        /// True only for the Item, Quest, Spell and SpellObstacle types; any other InteractableType
        /// value gives false.
        /// </summary>
        public bool GetsDestroyed => type is InteractableType.Item or InteractableType.Quest 
            or InteractableType.Spell or InteractableType.SpellObstacle;
        #endregion
        #region MonoBehaviour Calls

        /// <summary>
        /// Subclasses that override Start must call base.Start, or the pool manager field stays
        /// null and OnFocus throws.
        /// </summary>
        public virtual void Start()
        {
            interactionPromptObjectPoolManager = Utility.MonoBehaviourSingleton<Gameplay.Interactables.GameObjectObjectPoolManager>.Instance;
        }

        public virtual void OnFocus()
        {
            interactionPrompt = interactionPromptObjectPoolManager.Allocate();
            // worldPositionStays is false, so the prompt keeps its local offsets and appears
            // relative to the prompt point rather than where it was before.
            interactionPrompt.transform.SetParent(interactionPromptPoint.transform, false);
        }

        public virtual void OnFocusOut()
        {
            interactionPromptObjectPoolManager.Release(interactionPrompt);
        }
        #endregion MonoBehaviour Calls
        
        #region Internal Calls
        protected virtual void PlayAnimation()
        {
        }
        #endregion
    }
}
