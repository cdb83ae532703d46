/*
 * Shows one spell's icon and name and swaps its background sprite to mark focus. SetSpell records
 * the background sprite it finds as the one to restore, so it must run before any focus-out or
 * RemoveSpell call. Focusing also plays the navigation sound and raises ClickEvent with this
 * entry.
 */
using Gameplay.Collectable;
using SoundSystem;
using TMPro;
using UI.Common;
using UnityEngine;
using UnityEngine.UI;
using Utility;

namespace UI.RadialMenu
{
    /// <summary>
    /// Handles the individual entry of the Radial Menu.
    /// </summary>
    public class RadialMenuEntry : UIElementBase
    {
        [Header("Radial Button Element Settings")]
        [SerializeField]
        private Image iconImage = null;

        [SerializeField]
        private Image backgroundImage = null;

        [SerializeField]
        private Sprite selectedImage = null;

        [SerializeField]
        private TMP_Text label = null;

        private Spell spell;
        public Spell Spell => spell;
        private Sprite initialSprite;

        private void ResetValues()
        {
            backgroundImage.sprite = initialSprite;
        }

        public void SetSpell(Spell newSpell)
        {
            spell = newSpell;
            iconImage.sprite = newSpell.Sprite;
            label.text = newSpell.Name;
            // The sprite is captured at this moment, so calling SetSpell while the entry is
            // focused would record selectedImage as the sprite to restore.
            initialSprite = backgroundImage.sprite;
        }

        public void RemoveSpell()
        {
            spell = null;
            ResetValues();
        }
        
        public override void OnElementFocus()
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlaySound("SFX_NavigateMenu_01");
            backgroundImage.sprite = selectedImage;
            ClickEvent?.Invoke(this);
        }

        public override void OnElementFocusOut()
        {
            ResetValues();
        }

        public override void OnElementSubmit()
        {
            // Base submit handling runs before the use-spell sound.
            base.OnElementSubmit();
            MonoBehaviourSingleton<AudioManager>.Instance.PlaySound("SFX_UseSpell_01");
        }
    }
}
