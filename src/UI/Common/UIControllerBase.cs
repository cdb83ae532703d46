using System;
using Gameplay.Character.Player.Input;
using SoundSystem;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;
using Utility;
using UI.Common;
using App.Helper;
using Debug = UnityEngine.Debug;

namespace UI.Common
{
    /// <summary>
    /// Base for menus that open and close on input, switching the input rule set and raising
    /// UIEnableEvent.
    /// </summary>
    public abstract class UIControllerBase : MonoBehaviour
    {
        /// <summary>
        /// Raised with true on show and false on hide; sounds and the background overlay listen to
        /// it.
        /// </summary>
        public Action<bool> UIEnableEvent;
        
        [Header("UI Controller Settings")]
        public UIType UIType;
        /// <summary>
        /// Can be null. If no child object assigned, current game object will be used for activation/deactivation
        /// </summary>
        [Tooltip("Can be null. If no child object assigned, current game object will be used for activation/deactivation")]
        public GameObject ChildObject;
        [SerializeField] 
        private RuleSet openRuleSet;
        [SerializeField] 
        private RuleSet closeRuleSet;
        [SerializeField]
        protected UIDisplayController uiDisplayController;
        /// <summary>
        /// Default Action to close the UI.
        /// If true, an additional action will be added, which closes the UI.
        /// </summary>
        [Tooltip("Default Action to close the UI. " +
                          "If true, an additional action will be added, which closes the UI.")]
        [SerializeField]
        protected bool hasDefaultUICloseAction;
        
        /// <summary>
        /// Determines if the UI elements should have a sound setup.
        /// True for Open and Close.
        /// </summary>
        [HideInInspector]
        public bool ConfigureUISounds;

        /// <summary>
        /// Set a sound identifier, for a specified UI element.
        /// </summary>
        [HideInInspector]
        public Sound OpenUISound;

        /// <summary>
        /// Set a sound identifier, for a specified UI element.
        /// </summary>
        [HideInInspector]
        public Sound CloseUISound;

        /// <summary>
        /// Set a sound identifier, for a specified UI element.
        /// </summary>
        [HideInInspector]
        public Sound NavigateUISound;
        
        /// <summary>
        /// Its name is used as the action name string for the default close action.
        /// </summary>
        private enum Action
        {
            UIClose
        }

        protected GameObject cachedGameObject;
        protected AudioManager audioManager;
        
        [CanBeNull]
        public abstract InputActionSet CreateUIOpenAction();
        [CanBeNull]
        public abstract InputActionSet CreateUICloseAction();

        protected virtual void Start()
        {
            // Initialize hides the UI before the sound handlers are added, so the first hide plays
            // no close sound.
            Initialize();

            if (ConfigureUISounds)
            {
                audioManager = MonoBehaviourSingleton<AudioManager>.Instance;

                UIEnableEvent += PlayUIOpenSound;
                UIEnableEvent += PlayUICloseSound;
            }
        }

        /// <summary>
        /// Clean up generated events.
        /// </summary>
        protected virtual void OnApplicationQuit()
        {
            // Takes this controller's input actions out of the display controller.
            uiDisplayController.TryRemoveUIController(this);
            
            if (ConfigureUISounds)
            {
                UIEnableEvent -= PlayUIOpenSound;
                UIEnableEvent -= PlayUICloseSound;
            }
        }

        /// <summary>
        /// Return a new InputActionSet if hasDefaultUICloseAction is true.  
        /// </summary>
        [CanBeNull]
        public InputActionSet CreateDefaultUICloseAction()
        {
            if (hasDefaultUICloseAction)
            {
                // Calls DefaultCloseUI on the press frame of the UIClose action.
                return new InputActionSet
                (
                    DefaultCloseUI, 
                    Rewired.InputActionEventType.ButtonJustPressed,
                    $"{Action.UIClose}"
                );
            }

            return null;
        }
        
        protected virtual void Initialize()
        {
            // Unity's null check on ChildObject: with none assigned, this object itself is
            // toggled.
            cachedGameObject = ChildObject ? ChildObject : gameObject;
            
            DeactivateUI();
        }

        public virtual void ActivateUI()
        {
            cachedGameObject.SetActive(true);
            UIEnableEvent?.Invoke(true);
        }

        public virtual void DeactivateUI()
        {
            cachedGameObject.SetActive(false);
            UIEnableEvent?.Invoke(false);
        }

        public virtual void OpenUI()
        {
            MonoBehaviourSingleton<RuleSetManager>.Instance.EnableRuleSet(openRuleSet);
            ActivateUI();
        }

        public virtual void CloseUI()
        {
            MonoBehaviourSingleton<RuleSetManager>.Instance.EnableRuleSet(closeRuleSet);
            DeactivateUI();
        }

        protected virtual void PlayUIOpenSound(bool isEnabled)
        {
            if (!isEnabled)
            {
                return;
            }
            
            audioManager.PlaySound(OpenUISound.Id);
        }

        protected virtual void PlayUICloseSound(bool isEnabled)
        {
            if (isEnabled)
            {
                return;
            }
            
            audioManager.PlaySound(CloseUISound.Id);
        }
        
        /// <summary>
        /// Ignores the close action while the UI is already hidden, so the close rule set is not
        /// re-applied.
        /// </summary>
        protected virtual void DefaultCloseUI(Rewired.InputActionEventData data)
        {
            if (!cachedGameObject.activeSelf)
            {
                return;
            }

            CloseUI();
        }

        /// <summary>
        /// Toggle handler: one input both opens and closes.
        /// </summary>
        public void DisplayUI(Rewired.InputActionEventData data)
        {
            if (cachedGameObject.activeSelf)
            {
                CloseUI();
                return;
            }
            
            OpenUI();
        }
    }
}
