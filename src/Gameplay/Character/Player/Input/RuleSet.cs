/*
 * Names the input contexts the game distinguishes. None comes first and is therefore the default
 * value.
 */
namespace Gameplay.Character.Player.Input
{
    public enum RuleSet {
        None,
        Gameplay,
        Dialogue,
        Inventory,
        RadialSpellMenu,
        Quest,
        Settings,
        DefaultUI,
    }
}
