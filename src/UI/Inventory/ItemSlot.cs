/*
 * Draws one inventory slot, either an item sprite with its count or nothing, and keeps IsFilled,
 * which the inventory reads when repacking slots.
 */
using Gameplay.Collectable;
using TMPro;
using UI.Common;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Inventory
{
    public class ItemSlot : SlotBase
    {
        [Header("References")]
        [SerializeField] private Image backgroundImage;
        [SerializeField] private Image itemImage;
        [SerializeField] private TextMeshProUGUI countText;

        public bool IsFilled = false;

        private void Awake()
        {
            // A slot already marked filled before Awake runs keeps its item.
            if (!IsFilled)
            {
                ResetValues();
            }
        }

        private void ResetValues()
        {
            // An empty slot hides its image by making it transparent; the last sprite stays
            // assigned.
            itemImage.color = Color.clear;
            countText.text = string.Empty;
        }

        public void SetItemProperties(Item newItem, int count)
        {
            itemImage.sprite = newItem.Sprite;
            itemImage.color = Color.white;
            countText.text = count.ToString();
            IsFilled = true;
        }

        public void UpdateCount(int count)
        {
            countText.text = count.ToString();
        }

        public void RemoveItemProperties()
        {
            IsFilled = false;
            ResetValues();
        }
    }
}
