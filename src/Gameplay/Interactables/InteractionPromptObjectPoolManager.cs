/*
 * A distinct subtype of the GameObject pool manager that adds nothing of its own.
 */
using Utility.ObjectPool;

namespace Gameplay.Interactables
{
    public class InteractionPromptObjectPoolManager : GameObjectObjectPoolManager { }
}
