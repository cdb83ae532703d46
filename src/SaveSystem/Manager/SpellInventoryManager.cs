/*
 * Manages the player's spell list and equipped spell on top of the SpellInventory owned by Player,
 * and raises one event for each change that takes effect. Adding a spell already held, removing
 * one not held, or equipping the spell already equipped only writes a log message and raises no
 * event. ChangeEquippedSpell does not look at the Spells list.
 */
using System.Collections.Generic;
using Gameplay.Collectable;
using JetBrains.Annotations;
using Object = UnityEngine.Object;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using SaveSystem.PlayerData;
using SaveSystem.Manager.Common;
using UnityEngine;
using App.Helper;

namespace SaveSystem.Manager
{
    public class SpellInventoryManager : IInventoryManager<Spell>
    {
        public delegate void OnInventoryChanged(Spell spell);
        public event OnInventoryChanged AddSpellEvent;
        public event OnInventoryChanged RemoveSpellEvent;
        public event OnInventoryChanged ChangedEquippedSpellEvent;
        private SpellInventory spellInventory;

        public SpellInventoryManager(Player player)
        {
            this.spellInventory = player.SpellInventory;
        }

        public void TryAdd(Spell spell)
        {
            if (!spellInventory.Spells.Contains(spell))
            {
                spellInventory.Spells.Add(spell);
                AddSpellEvent?.Invoke(spell);
                LogHelper.DebugEvent(nameof(AddSpellEvent), $"Spell: {spell.name}");
            }
            else
            {
                Debug.Log($"Spell {spell.Name} already exists.");
            }
        }

        public void TryRemove(Spell spell)
        {
            // List.Remove returns false when the spell is absent, so this one call both tests and
            // removes. It removes only the first match.
            if (spellInventory.Spells.Remove(spell))
            {
                RemoveSpellEvent?.Invoke(spell);
                LogHelper.DebugEvent(nameof(RemoveSpellEvent), $"Spell: {spell.name}");
            }
            else
            {
                Debug.Log($"Spell {spell.Name} does not exist in the spell inventory.");
            }
        }

        public void ChangeEquippedSpell(Spell spell)
        {
            // The equipped spell starts as null, so the first non-null spell passed in always
            // counts as a change.
            if (spell != spellInventory.EquippedSpell)
            {
                spellInventory.EquippedSpell = spell;
                ChangedEquippedSpellEvent?.Invoke(spell);
                LogHelper.DebugEvent(nameof(ChangedEquippedSpellEvent), $"Spell: {spell.name}");
            }
            else
            {
                Debug.Log($"Spell {spell.Name} is already equipped.");
            }
        }

        /// <summary>
        /// Returns a new list, so callers can reorder or edit it without touching the stored
        /// spells.
        /// </summary>
        public List<Spell> SpellsCopy => new List<Spell>(spellInventory.Spells);
        [CanBeNull]
        public Spell EquippedSpell => spellInventory.EquippedSpell; 
    }
}
