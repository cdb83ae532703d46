using SoundSystem;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Utility;

namespace UI.Common
{
    /// <summary>
    /// Button that plays its own sounds and reports focus, for example to a select indicator.
    /// </summary>
    public class UISelectableButtonElement : UISelectableElementBase
    {
        public UnityEvent SubmitEvent;
        public UnityEvent<UISelectableButtonElement>  FocusEvent;

        [Header("UI Sound Settings")]
        [SerializeField] 
        private Sound navigateSound;

        [SerializeField] 
        private Sound submitSound;

        /// <summary>
        /// Scriptable object sound instance that represents the navigate sound.
        /// </summary>
        public Sound NavigateSound => navigateSound;

        /// <summary>
        /// Scriptable object sound instance that represents the submit sound.
        /// </summary>
        public Sound SubmitSound => submitSound;

        /// <summary>
        /// Sounds are not gated here; navigateSound and submitSound must be assigned or these calls
        /// throw.
        /// </summary>
        public override void OnElementSelect()
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlaySound(navigateSound.Id);
            FocusEvent?.Invoke(this);
        }

        /// <summary>
        /// Selecting a button not yet selected raises OnElementSelect, which plays the sound and
        /// raises FocusEvent, so they are not repeated here.
        /// </summary>
        public override void OnElementFocus()
        {
            if (EventSystem.current.currentSelectedGameObject != gameObject)
            {
                // Select the button
                Select();
                return;
            }
            
            MonoBehaviourSingleton<AudioManager>.Instance.PlaySound(navigateSound.Id);
            
            FocusEvent?.Invoke(this);
        }

        public override void OnElementSubmit()
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlaySound(submitSound.Id);
            
            SubmitEvent?.Invoke();
        }
    }
}
