using UnityEngine;
using UnityEngine.UI;

namespace UI.RadialMenu
{
    /// <summary>
    /// Handles the Equip Spell UI on the scene.
    /// </summary>
    public class EquipSpellBehaviour : MonoBehaviour
    {
        [SerializeField] 
        private Image equipSpellImage;

        private GameObject cachedGameObject;

        private void Awake()
        {
            cachedGameObject = gameObject;
            cachedGameObject.SetActive(false);
        }

        /// <summary>
        /// Gets invoked when the current Spell is changed.
        /// </summary>
        public void OnSpellEquip(RadialMenuEntry radialMenuEntry)
        {
            cachedGameObject.SetActive(true);
            equipSpellImage.sprite = radialMenuEntry.Spell.Sprite;
        }
    }
}
