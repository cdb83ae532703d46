using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utility;
using SoundSystem;
using TMPro;

namespace UI.Common
{
    /// <summary>
    /// Pairs a tab's content object with its button label.
    /// </summary>
    [System.Serializable]
    public class UITab
    {
        public GameObject UITabObject;
        public string UITabName;
    }

    public class TabController : MonoBehaviour
    {
        /// <summary>
        /// Called every time one a new UI tab is shown.
        /// </summary>
        public UnityEvent<GameObject> TabChangeEvent;

        [Header("References")]
        [SerializeField]
        private List<UITab> uiTabs;
        [SerializeField]
        private Button tabButtonPrefab;

        private List<Button> tabButtons;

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
        /// Initialize the Tabs with its intended UI GameObject
        /// </summary>
        private void Awake()
        {
            tabButtons = new List<Button>();

            // Create tab buttons
            for (int i = 0; uiTabs.Count > i; i++)
            {
                // The copy gives each listener its own index instead of sharing the loop variable.
                int indexCopy = i;
                Button tabButton = Instantiate(tabButtonPrefab, transform);
                // The button prefab's first child must carry a TextMeshProUGUI label.
                tabButton.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = uiTabs[indexCopy].UITabName;
                tabButton.onClick.AddListener(() => OnTabButtonClicked(indexCopy));

                // Read in Awake, so the flag must be set before this runs to take effect.
                if (ConfigureUISounds)
                {
                    tabButton.onClick.AddListener(() => 
                        MonoBehaviourSingleton<AudioManager>.Instance.PlaySound(NavigateUISound.Id));
                }
                
                tabButtons.Add(tabButton);
            }
        
            // Make the first one active
            SetTabActive(0);
        }

        private void OnEnable()
        {
            // Every time the controller is shown again it resets to the first tab; an empty uiTabs
            // list throws here.
            SetTabActive(0);
        }

        private void OnTabButtonClicked(int index)
        {
            SetTabActive(index);
        }

        /// <summary>
        /// The active tab's button is made non-interactable to mark it as current; others stay
        /// clickable.
        /// </summary>
        private void SetTabActive(int index)
        {
            // Deactivate all other Tabs
            foreach (UITab tab in uiTabs)
            {
                tab.UITabObject.SetActive(false);
            }
        
            // Set all button backgrounds to inactive
            foreach (Button button in tabButtons)
            {
                button.interactable = true;
            }

            // Set the specified tab to active
            uiTabs[index].UITabObject.SetActive(true);
            tabButtons[index].interactable = false;
            // Raised after the new tab is active so listeners can select within it.
            TabChangeEvent?.Invoke(uiTabs[index].UITabObject);
        }
    }
}
