/*
 * Labels an inventory item change as new, removed or updated.
 */
using Rewired;

namespace SaveSystem.Manager
{
	public enum InventoryItemEventType
	{
		NEW,
		REMOVED,
		UPDATED
	}
}
