/*
 * Declares InventoryEntitiy, an empty class with no fields or methods.
 */
using UnityEngine;

namespace SaveSystem.Entities
{
    public class InventoryEntitiy
    {
    }
}
