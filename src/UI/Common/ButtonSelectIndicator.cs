using SoundSystem;
using UnityEngine;
using Utility;

namespace UI.Common
{
    /// <summary>
    /// Moves a single shared indicator between buttons instead of giving every button its own.
    /// </summary>
    public class ButtonSelectIndicator : MonoBehaviour
    {
        /// <summary>
        /// The prefab for the arrow point indicator that is instantiated in the first selectable button.
        /// </summary>
        [SerializeField]
        private GameObject firstIndicatorObject;
        
        /// <summary>
        /// The selectable button select indicator prefab.
        /// </summary>
        [SerializeField]
        private GameObject selectIndicatorPrefab;

        /// <summary>
        /// The x axis position offset that will be applied to the indicator position.
        /// </summary>
        [SerializeField] 
        private float xOffset;

        /// <summary>
        /// Holds the GameObject that was specified from the firstIndicatorObject serialized field in the Unity Inpsector.
        /// We then use Instantiate() to create a new GameObject which we'll be using to manipulate the position and parent for
        /// the selectable buttons.
        /// </summary>
        private GameObject selectIndicator;

        /// <summary>
        /// Hold's the newly instantiated GameObject's RectTransform component which will allow us to
        /// manipulate the new GameObject's local position.
        /// </summary>
        private RectTransform rectTransform;

        private void Awake()
        {
            // Created once, under the first indicator object, so it shows there before any button
            // is selected.
            selectIndicator = Instantiate(selectIndicatorPrefab, firstIndicatorObject.transform);
            rectTransform = selectIndicator.GetComponent<RectTransform>();
        }

        /// <summary>
        /// Gets called from the UI selectable button element class and reassigns the parent of the instantiated indicator
        /// GameObject to the currently selected selectable button at which time we want to move the pointer to the right side
        /// of the button. 
        /// </summary>
        public void OnIndicatorUpdate(UISelectableButtonElement uiSelectableButtonElement)
        {
            // Reparenting keeps world position, so the local position is set again right after.
            selectIndicator.transform.SetParent(uiSelectableButtonElement.transform);
            
            // Only z comes from the button; x is the fixed offset and y is zero in the new
            // parent's space.
            Vector3 position = uiSelectableButtonElement.RectTransform.localPosition;
            position.x = xOffset;
            position.y = 0;
            // Example: with xOffset 120, the indicator sits 120 units right of the button's pivot,
            // level with it.
            rectTransform.localPosition = position;
        }
    }
}
