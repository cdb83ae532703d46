using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using Gameplay.Character.Player.Input;
using Rewired;
using App;
using Utility;


namespace UI.Common
{
    /// <summary>
    /// Class which manages the order of and visibility of UI elements within the UI Canvas.
    ///
    /// UIController(s) are added to this class and when enabled/disabled are given the priority to be shown
    /// or hidden within the canvas.   
    /// </summary>
    public class UIDisplayController : MonoBehaviour
    {
        [Header("References")]
        [SerializeField]
        private List<UIControllerBase> uiControllersToDisplay;

        [Header("UI Settings")]
        [SerializeField] 
        private Image backgroundImage;

        /// <summary>
        /// Only types that produced action sets have an entry here; it is keyed by UIType.
        /// </summary>
        private Dictionary<UIType, List<InputActionSet>> uiDisplayEvents =
            new Dictionary<UIType, List<InputActionSet>>();

        /// <summary>
        /// One controller per UIType; a second one with the same type is rejected.
        /// </summary>
        private Dictionary<UIType, UIControllerBase> interactableUIControllers =
            new Dictionary<UIType, UIControllerBase>();

        private GameplayInputInterpreter gameplayInputInterpreter;
        private PlayerInputManager playerInputManager;

        private void Awake()
        {
            // In Awake so the input manager is ready before Start registers actions.
            playerInputManager = MonoBehaviourSingleton<GameStateManager>.Instance.PlayerInputManager;
        }

        private void Start()
        {
            foreach (UIControllerBase uiController in uiControllersToDisplay)
            {
                TryAddUIController(uiController);
            }
        }

        /// <summary>
        /// Based upon a given UIController, see if the controller and its associated input actions can be added
        /// to the UI Canvas as an interactable UI for which the player controls. 
        /// </summary>
        public bool TryAddUIController(UIControllerBase uiController)
        {
            // Duplicates return false with nothing registered.
            if (!interactableUIControllers.ContainsKey(uiController.UIType))
            {
                interactableUIControllers.Add(uiController.UIType, uiController);
                
                List<InputActionSet> actionSets = CreateUIControllerActionSets(uiController);
                
                // Controllers without both open and close actions stay registered and get only the
                // default close, if they have one.
                if (actionSets != null && actionSets.Count > 0)
                {
                    uiDisplayEvents.Add(uiController.UIType, actionSets);
                    playerInputManager.AddEvents(actionSets);
                }

                // Any registered UI showing or hiding switches the shared background; with two
                // open, closing one hides it.
                uiController.UIEnableEvent += OnBackgroundBlur;
                
                return true;
            }

            return false;
        }

        /// <summary>
        /// Cleanup UI effects
        /// </summary>
        public bool TryRemoveUIController(UIControllerBase uiController)
        {
            // The action set entry and the background subscription are not removed here, so adding
            // the same type again would throw on the dictionary Add.
            if (uiDisplayEvents.TryGetValue(uiController.UIType, out List<InputActionSet> actionSets))
            {
                playerInputManager.RemoveEvents(actionSets);
            }
            
            return interactableUIControllers.Remove(uiController.UIType);
        }

        /// <summary>
        /// Based upon if the UI Controller has both a UI Open action set and close action set, add them to a temporary
        /// data structure which will then be used by the Player Input Manager to allow the player to control them.
        ///
        /// Additionally, add a default action set which will simply close any UI that is currently visible within the UI
        /// canvas.
        /// </summary>
        [CanBeNull]
        private List<InputActionSet> CreateUIControllerActionSets(UIControllerBase uiController)
        {
            var actionSets = new List<InputActionSet>();

            InputActionSet uiOpenAction = uiController.CreateUIOpenAction();
            InputActionSet uiCloseAction = uiController.CreateUICloseAction();

            InputActionSet defaultPauseMenuClose = uiController.CreateDefaultUICloseAction();

            // Cache default action for potential help text
            // May also be used if it is used as a button for a panel. All run on default events
            if (defaultPauseMenuClose != null)
            {
                actionSets.Add(defaultPauseMenuClose);
            }

            // Cache action for potential help text
            if (uiOpenAction != null && uiCloseAction != null)
            {
                // One instance serving both keeps it from being registered twice.
                bool openAndCloseIsTheSameInstance = uiOpenAction.Equals(uiCloseAction);
                
                actionSets.Add(uiOpenAction);

                // For inventory where open/close uses same action (I)
                if (!openAndCloseIsTheSameInstance)
                {
                    actionSets.Add(uiCloseAction);
                }

                return actionSets;
            }

            // Any default close action already collected is kept.
            Debug.LogWarning($"uiOpenAction & uiCloseAction not defined for {uiController.UIType}");

            return actionSets;
        }

        private void OnBackgroundBlur(bool isEnabled)
        {
            backgroundImage.gameObject.SetActive(isEnabled);
        }
    }
}
