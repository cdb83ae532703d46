/*
 * Fills the item detail panel with the selected item's type, name and description, and blanks all
 * three texts when given null, which the inventory passes for clicks on empty slots.
 */
using Gameplay.Collectable;
using JetBrains.Annotations;
using TMPro;
using UI.Common;
using UnityEngine;

namespace UI.Inventory
{
    public class ItemDetailController : DetailControllerBase<Item>
    {
        [SerializeField] private TextMeshProUGUI itemTypeText;

        private Item selectedItem;

        private void ResetSelectedElement()
        {
            itemTypeText.text = string.Empty;
            elementDescriptionText.text = string.Empty;
            elementNameText.text = string.Empty;
        }

        public override void SetSelectedElement([CanBeNull] Item item)
        {
            if (item != null)
            {
                itemTypeText.text = item.Type.ToString();
                elementNameText.text = item.Name;
                elementDescriptionText.text = item.Description;
                return;
            }
            
            ResetSelectedElement();
        }
    }
}
