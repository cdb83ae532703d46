/*
 * Builds one radial entry per spell in the player's spell inventory and lays the entries out in a
 * circle. The inventory's add and remove events keep the entries in step with the spells. The
 * spells and entries lists stay index-aligned, and currentSelectedIndex indexes both, with -1
 * meaning no highlight. RadialMenuInputInterpreter turns stick or mouse direction into an index
 * and calls SetSelectedIndex. Closing the menu equips the highlighted spell. Initialize must run
 * before any other member, because it fetches the inventory that everything else reads.
 */
using Gameplay.Character.Player.Input;
using Gameplay.Collectable;
using JetBrains.Annotations;
using Rewired;
using System.Collections.Generic;
using UI.Common;
using UnityEngine;
using App;
using SaveSystem.Manager;
using UnityEngine.Events;
using Utility;

namespace UI.RadialMenu
{
    /// <summary>
    /// Handles the Radial Menu feature behaviour.
    /// </summary>
    public class RadialMenuController : UIControllerBase
    {
        /// <summary>
        /// Distance in anchored units from the parent's center at which RearrangeEntries places
        /// each entry.
        /// </summary>
        [Header("Radial Menu Settings")]
        [SerializeField]
        private float radius = 300f;

        [SerializeField]
        private Transform entriesParentTransform = null;

        [SerializeField]
        private RadialMenuEntry menuEntryPrefab = null;

        /// <summary>
        /// Every add and remove changes this list and spells at the same position, so index i names
        /// the same spell in both.
        /// </summary>
        private List<RadialMenuEntry> entries = new List<RadialMenuEntry>();
        private List<Spell> spells = new List<Spell>();
        private SpellInventoryManager spellInventoryManager = null;
        private int currentSelectedIndex = -1;

        public int ElementCount => entries.Count;

        [Space]
        public UnityEvent<RadialMenuEntry> EntryClickEvent = null;

        private enum Action
        {
            DisplayRadialMenu = 0,
        }

        protected override void Initialize()
        {
            // Handlers added here are removed in OnApplicationQuit.
            spellInventoryManager = MonoBehaviourSingleton<GameStateManager>.Instance.SpellInventoryManager;
            spellInventoryManager.AddSpellEvent += OnSpellAdded;
            spellInventoryManager.RemoveSpellEvent += OnSpellRemoved;
            GenerateElements();
            base.Initialize();
        }
        
        protected override void OnApplicationQuit()
        {
            spellInventoryManager.AddSpellEvent -= OnSpellAdded;
            spellInventoryManager.RemoveSpellEvent -= OnSpellRemoved;
            base.OnApplicationQuit();
        }

        /// <summary>
        /// Focuses the first entry whenever spells exist or nothing is selected, so reopening
        /// resets the selection to index 0 and unfocuses the entry highlighted before.
        /// </summary>
        public override void OpenUI()
        {
            if (currentSelectedIndex == -1 || spells.Count >= 1)
            {
                if (currentSelectedIndex != -1)
                {
                    entries[currentSelectedIndex].OnElementFocusOut();
                }

                if (ElementCount > 0)
                {
                    currentSelectedIndex = 0;
                    entries[currentSelectedIndex].OnElementFocus();
                }
            }

            if (ConfigureUISounds)
            {
                audioManager.StopSound(NavigateUISound.Id);
            }
            base.OpenUI();
        }

        public override void CloseUI()
        {
            if (currentSelectedIndex != -1)
            {
                // Commits the highlighted spell on close; because the lists share indices, this is
                // the spell whose entry was last focused.
                spellInventoryManager.ChangeEquippedSpell(spells[currentSelectedIndex]);
            }
            base.CloseUI();
        }

        public override InputActionSet CreateUIOpenAction()
        {
            // Opening binds to the button's just-pressed event, and CreateUICloseAction binds the
            // same action to its not-pressed event; both route to DisplayUI.
            return new InputActionSet(data => DisplayUI(data), InputActionEventType.ButtonJustPressed, $"{Action.DisplayRadialMenu}");
        }
        
        public override InputActionSet CreateUICloseAction()
        {
            return new InputActionSet(data => DisplayUI(data), InputActionEventType.ButtonNotPressed, $"{Action.DisplayRadialMenu}");
        }

        protected override void PlayUIOpenSound(bool isEnabled)
        {
            // With no spells there is nothing to show, so the open and close sounds are skipped.
            if (ElementCount > 0)
            {
                base.PlayUIOpenSound(isEnabled);
            }
        }

        protected override void PlayUICloseSound(bool isEnabled)
        {
            if (ElementCount > 0)
            {
                base.PlayUICloseSound(isEnabled);
            }
        }

        /// <summary>
        /// Sets which selection the user is selecting on the UI.
        /// </summary>
        public void SetSelectedIndex(int newSelectionIndex)
        {
            // The interpreter calls this every frame. Returning early stops the same entry from
            // being refocused, which would replay its sound and raise its ClickEvent again.
            if (currentSelectedIndex == newSelectionIndex)
            {
                return;
            }

            if (currentSelectedIndex != -1)
            {
                entries[currentSelectedIndex].OnElementFocusOut();
            }
            // There is no bounds check, so callers must pass a value from 0 to ElementCount - 1.
            entries[newSelectionIndex].OnElementFocus();
            currentSelectedIndex = newSelectionIndex;
        }
        
        /// <summary>
        /// Generates an entry instance for every spell the player owns.
        /// </summary>
        private void GenerateElements()
        {
            spells = spellInventoryManager.SpellsCopy;
            Spell equippedSpell = spellInventoryManager.EquippedSpell;
            if (equippedSpell)
            {
                // IndexOf yields -1 when the equipped spell is not in the list, which leaves no
                // highlight.
                currentSelectedIndex = spells.IndexOf(equippedSpell);
            }

            // Entries built here get the same ClickEvent handler as those added through
            // OnSpellAdded.
            foreach (Spell spell in spells)
            {
                RadialMenuEntry spellEntry = GenerateRadialButton(spell);
                spellEntry.ClickEvent += OnEntryClicked;
                entries.Add(spellEntry);
            }

            if (currentSelectedIndex != -1)
            {
                // Focusing runs only after every entry exists, since it indexes entries.
                entries[currentSelectedIndex].OnElementFocus();
            }
            RearrangeEntries();
        }

        private RadialMenuEntry GenerateRadialButton(Spell spell)
        {
            RadialMenuEntry newSpellEntryCreated = Instantiate(menuEntryPrefab, entriesParentTransform);
            newSpellEntryCreated.SetSpell(spell);
            return newSpellEntryCreated;
        }

        /// <summary>
        /// Rearranges every entry evenly in terms of rotation.
        /// </summary>
        private void RearrangeEntries()
        {
            // Returning on an empty list avoids dividing by the entry count.
            if (ElementCount == 0)
            {
                return;
            }
            
            // Each entry sits in the middle of its slice, measured clockwise from straight up,
            // matching how the interpreter maps angles to indices. With 4 entries and a radius of
            // 300, the slice is π/2 and entry 0 lands at π/4, about (212, 212).
            float angle = 2 * Mathf.PI / entries.Count;
            for (int i = 0; i < entries.Count; i++)
            {
                float x = Mathf.Sin(angle * i + angle / 2) * radius;
                float y = Mathf.Cos(angle * i + angle / 2) * radius;
                entries[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
            }
        }

        /// <summary>
        /// New spells go to the end of both lists, so currentSelectedIndex keeps pointing at the
        /// same spell.
        /// </summary>
        private void OnSpellAdded(Spell spell)
        {
            RadialMenuEntry spellEntry = GenerateRadialButton(spell);
            spellEntry.ClickEvent += OnEntryClicked;
            entries.Add(spellEntry);
            spells.Add(spell);
            RearrangeEntries();
        }
        
        private void OnSpellRemoved(Spell spell)
        {
            int idx = spells.IndexOf(spell);
            RadialMenuEntry entry = entries[idx];
            entries.Remove(entries[idx]);
            spells.Remove(spells[idx]);
            // The highlight stays on its spell; a removed highlighted spell leaves none.
            if (currentSelectedIndex >= idx)
            {
                // Example: with entry 3 highlighted, removing index 1 shifts the highlight to 2,
                // and removing index 3 sets it to -1.
                currentSelectedIndex = currentSelectedIndex == idx ? -1 : currentSelectedIndex - 1;
            }
            // The entry leaves the list before Destroy, which Unity carries out at the end of the
            // frame.
            Destroy(entry.gameObject);
            RearrangeEntries();
        }

        private void OnEntryClicked([CanBeNull] UIElementBase uiElementBase)
        {
            // Only RadialMenuEntry senders are forwarded; anything else, including null, is
            // ignored.
            if (uiElementBase is RadialMenuEntry spellEntry)
            {
                EntryClickEvent?.Invoke(spellEntry);
            }
        }
    }
}
