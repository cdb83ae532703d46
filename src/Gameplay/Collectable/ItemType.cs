/*
 * Classifies a collectable item as none, interactable or quest. None is the default value.
 */
namespace Gameplay.Collectable {
    public enum ItemType {
        None,
        Interactable,
        Quest
    }
}
