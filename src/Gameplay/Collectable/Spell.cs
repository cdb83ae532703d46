namespace Gameplay.Collectable
{
    /// <summary>
    /// A spell the player can collect and equip; it carries only the shared collectable data.
    /// </summary>
    public class Spell : CollectableBase
    {
    }
}
