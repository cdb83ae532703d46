/*
 * Holds the player's learned spells and the currently equipped spell. The equipped spell starts as
 * null, and nothing here requires it to be in the list.
 */
using System.Collections.Generic;
using Gameplay.Collectable;
using JetBrains.Annotations;

namespace SaveSystem.PlayerData
{
    public class SpellInventory
    {
        public List<Spell> Spells;
        [CanBeNull] public Spell EquippedSpell;

        public SpellInventory()
        {
            Spells = new List<Spell>();
            EquippedSpell = null;
        }
    }
}
