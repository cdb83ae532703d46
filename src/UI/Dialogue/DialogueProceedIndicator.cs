using UnityEngine;
using Utility;
using Utils.Tween;
using Gameplay.Dialogue;

namespace UI.Dialogue
{
    /// <summary>
    /// Performs a bobbing animation on the GameObject it's assigned to
    /// until the user clicks to continue and advance the dialogue.  
    /// </summary>
    public class DialogueProceedIndicator : MonoBehaviour
    {
        /// <summary>
        /// The final y position value to be met by the pingpong animation.
        /// </summary>
        [SerializeField] 
        private float yPosition = 5f;
        
        /// <summary>
        /// How long it will take the pingpong animation to get to the y position
        /// value that we define from its starting position - which is its initial
        /// position when placed in the scene by the designer.
        /// </summary>
        [Tooltip("Time it takes to move to the y position")]
        [SerializeField]
        private float time = 3f;
        
        /// <summary>
        /// Kept so the same instance is used when unsubscribing on quit.
        /// </summary>
        private DialogueEventSystem dialogueEventSystem;
        
        private GameObject cachedGameObject;

        private RectTransform rectTransform;

        private PingPongUITween tween;
        
        /// <summary>
        /// Cache the attached GameObject and RectTransform component.
        /// Start the bobbing animation.
        /// </summary>
        private void Awake()
        {
            // Cached because this object toggles its own active state, which also calls OnEnable
            // and OnDisable.
            cachedGameObject = gameObject;
            rectTransform = GetComponent<RectTransform>();
            
            // Built in Awake so the tween exists before the first OnEnable, which runs before
            // Start.
            tween = new PingPongUITween(rectTransform, yPosition, time);
        }

        /// <summary>
        /// Start the pingpong animation tween.
        /// </summary>
        private void OnEnable()
        {
            // The bobbing runs only while the marker is visible, starting again from the tween
            // each time it is shown.
            tween.StartTween();
        }

        /// <summary>
        /// Gets a reference to our custom event system. Adds the OnDialogueLineRun and
        /// OnDialogueLineEnd function to the event as delegate.
        ///
        /// Also sets the GameObject attached to this class to disabled.
        /// </summary>
        private void Start()
        {
            // Get reference to DialogueEventSystem.
            dialogueEventSystem = MonoBehaviourSingleton<DialogueEventSystem>.Instance;
            
            // Sub to the events to get current state of dialogue lines.
            dialogueEventSystem.DialogueRunLineEvent += OnDialogueLineRun;
            // Subscribed in Start, so a line ended before then is not reflected until the next
            // event.
            dialogueEventSystem.DialogueEndLineEvent += OnDialogueLineEnd;
            
            // Hidden at start; it first shows when a line ends. Disabling also stops the tween
            // through OnDisable.
            cachedGameObject.SetActive(false);
        }

        /// <summary>
        /// Stop the pingpong animation tween.
        /// </summary>
        private void OnDisable()
        {
            // Stopping on disable keeps a hidden marker from animating.
            tween.StopTween();
        }

        /// <summary>
        /// Remove the OnDialogueLineRun and OnDialogueLineEnd function as subscribed events.
        /// </summary>
        private void OnApplicationQuit()
        {
            // Unsubscribed only on quit; destroying this object earlier would leave the handlers
            // registered.
            dialogueEventSystem.DialogueRunLineEvent -= OnDialogueLineRun;
            dialogueEventSystem.DialogueEndLineEvent -= OnDialogueLineEnd;
        }

        /// <summary>
        /// Disables the GameObject as we should not show
        /// the proceed indication when a dialogue line is currently running.
        /// </summary>
        private void OnDialogueLineRun()
        {
            // The marker stays hidden while text is typing, so it only ever appears after a line
            // ends.
            cachedGameObject.SetActive(false);
        }

        /// <summary>
        /// Enables the GameObject as the dialogue line has finished running.
        /// </summary>
        private void OnDialogueLineEnd()
        {
            // Reactivating also restarts the bobbing through OnEnable.
            cachedGameObject.SetActive(true);
        }
    }
}
