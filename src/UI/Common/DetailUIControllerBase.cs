/*
 * Base for a slot-based detail screen built on UIControllerBase. Start runs the base setup first,
 * then InitializeSlots. OpenUI enables the open rule set and activates the UI, then makes the slot
 * from GetFirstSlot the EventSystem selection. The close button enables the Gameplay rule set and
 * only deactivates, while CloseUI also clears the selection.
 */
using Gameplay.Character.Player.Input;
using UnityEngine;
using UnityEngine.EventSystems;
using Utility;

namespace UI.Common
{
    public abstract class DetailUIControllerBase<T> : UIControllerBase where T : ScriptableObject
    {
        [SerializeField]
        protected SlotBase slotPrefab;
        [SerializeField]
        protected DetailControllerBase<T> detailController;

        protected abstract GameObject GetFirstSlot();

        protected override void Start()
        {
            base.Start();
            // Runs after base.Start, so cachedGameObject is already set and the UI already
            // deactivated when slots are built.
            InitializeSlots();
        }

        protected virtual void InitializeSlots()
        {
            
        }
        
        public virtual void OnCloseButtonClicked()
        {
            MonoBehaviourSingleton<RuleSetManager>.Instance.EnableRuleSet(RuleSet.Gameplay);
            DeactivateUI();
        }

        public override void OpenUI()
        {
            base.OpenUI();

            SetFirstSlotSelected();

            if (ConfigureUISounds)
            {
                // audioManager is only assigned in Start when ConfigureUISounds is true, so this
                // check also keeps an unset reference from being used.
                audioManager.StopSound(NavigateUISound.Id);
            }
        }

        public override void CloseUI()
        {
            base.CloseUI();
            SetDefaultSelectedGameObject(null);
        }

        protected void SetDefaultSelectedGameObject(GameObject gameObject)
        {
            EventSystem.current.SetSelectedGameObject(gameObject);
        }

        protected void SetFirstSlotSelected()
        {
            GameObject firstSlotGameObject = GetFirstSlot();
            SetDefaultSelectedGameObject(firstSlotGameObject);
        }
    }
}
