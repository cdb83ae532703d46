/*
 * Names the kinds of object the player can interact with, from NPCs and items to quests, spells
 * and spell obstacles.
 */
namespace Gameplay.Interaction
{
    public enum InteractableType {
        NPC,
        Item,
        Quest,
        Spell,
        SpellObstacle
    }
}
