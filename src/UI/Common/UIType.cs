/*
 * Names the kinds of UI screen, with None meaning no screen.
 */
namespace UI.Common
{
    public enum UIType
    {
        None,
        RadialSpellMenu,
        Inventory,
        Dialogue,
        Quest,
        Settings
    }
}
