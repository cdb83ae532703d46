using System;
using SoundSystem;
using UI.Common;
using TMPro;
using Yarn.Unity;
using UnityEngine;
using Utility;

namespace UI.Dialogue
{
    /// <summary>
    /// One selectable entry in the options list, showing a Yarn option's text.
    /// </summary>
    public class DialogueOptionView : UISelectableElementBase
    {
        [SerializeField]
        private TextMeshProUGUI text;
        
        [SerializeField]
        private bool showCharacterName;

        /// <summary>
        /// Determines if the UI elements should have a sound setup.
        /// True for navigate and submit buttons sounds.
        /// </summary>
        [HideInInspector]
        public bool ConfigureUISounds;

        /// <summary>
        /// Set a sound identifier, for a specified UI element.
        /// </summary>
        [HideInInspector]
        public Sound NavigateUISound;

        /// <summary>
        /// Set a sound identifier, for a specified UI element.
        /// </summary>
        [HideInInspector]
        public Sound SubmitUISound;
        
        /// <summary>
        /// Set by the owning list view; it is invoked without a null check, so it must be assigned
        /// before submit.
        /// </summary>
        public Action<DialogueOption> OnOptionSelected;
        
        /// <summary>
        /// The Yarn dialogue option that this view is displaying.
        /// </summary>
        private DialogueOption option;
        
        /// <summary>
        /// Every time we select a new dialogue option, we want null out whether
        /// we selected it or not.
        /// </summary>
        private bool hasSubmittedOptionSelection = false;

        /// <summary>
        /// Changing the options changes the text displayed, and the
        /// interactability of the button inside of said note.
        /// </summary>
        public DialogueOption Option
        {
            get => option;
            set
            {
                option = value;
                // A reused view must accept one new submission for each new option.
                hasSubmittedOptionSelection = false;
                
                // Show the right text based upon if we want the character's name or not.
                text.text = showCharacterName ? value.Line.Text.Text : value.Line.TextWithoutCharacterName.Text;
                
                // Unavailable options can still be shown but cannot be clicked.
                interactable = value.IsAvailable;
            }
        }

        /// <summary>
        /// Stop the navigate sound once the option is shown.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();

            if (!ConfigureUISounds)
            {
                return;
            }
            
            // Silences any navigate sound still playing when the view appears, for example after a
            // new option set is shown.
            MonoBehaviourSingleton<AudioManager>.Instance.StopSound(NavigateUISound.Id);
        }
        
        /// <summary>
        /// The choice is reported before the sound, so the sound plays even when the selection was
        /// already submitted.
        /// </summary>
        public override void OnElementSubmit()
        {
            // It's time to consider all options.
            InvokeOptionSelected();
            
            if (!ConfigureUISounds)
            {
                return;
            }

            // Play some cool submit sound.
            MonoBehaviourSingleton<AudioManager>.Instance.PlaySound(SubmitUISound.Id);
        }
        
        /// <summary>
        /// Selects the option when it gets focus.
        /// </summary>
        public override void OnElementFocus()
        {
            // Once we do, we should select it as well.
            Select();

            // Focus plays the navigate sound here, and Select may play it again through
            // OnElementSelect.
            if (!ConfigureUISounds)
            {
                return;
            }
            
            // Play some cool select sound.
            MonoBehaviourSingleton<AudioManager>.Instance.PlaySound(NavigateUISound.Id);
        }

        /// <summary>
        /// Perform actions when this element is selected.
        /// </summary>
        public override void OnElementSelect()
        {
            if (!ConfigureUISounds)
            {
                return;
            }

            // Play some cool select sound.
            MonoBehaviourSingleton<AudioManager>.Instance.PlaySound(NavigateUISound.Id);
        }

        /// <summary>
        /// Call the Invoke method only if we haven't selected an option already.
        /// </summary>
        private void InvokeOptionSelected()
        {
            // Stops repeated submits from reporting the same option twice to the Yarn runner.
            if (hasSubmittedOptionSelection)
            {
                return;
            }
            
            OnOptionSelected(Option);
            hasSubmittedOptionSelection = true;
        }
    }
}
