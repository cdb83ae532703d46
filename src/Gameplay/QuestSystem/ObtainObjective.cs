using System.Collections.Generic;
using App;
using Gameplay.Collectable;
using SaveSystem;
using SaveSystem.Manager;
using UnityEngine;
using Utility;
using Utils;

namespace Gameplay.QuestSystem
{
    [CreateAssetMenu(fileName = "newObtainObjective", menuName = "Calvomex/QuestSystem/QuestObjective/ObtainObjective")]
    public class ObtainObjective : QuestObjective
    {
        [Tooltip("Items and the count of them, that need to be obtained.")]
        [SerializeField]
        private List<ItemsValues> items = new List<ItemsValues>();

        /// <summary>
        /// Counts matching pickup events, not distinct items held.
        /// </summary>
        public int ObtainedItemsCount { get; private set; }
        public Dictionary<Item, int> ItemsToObtain { get; } = new Dictionary<Item, int>();

        public override void Initialize()
        {
            if (initialized)
            {
                return;
            }

            foreach (var itemsValue in items)
            {
                // A duplicate item entry keeps only the first count.
                if (!ItemsToObtain.ContainsKey(itemsValue.Item))
                {
                    ItemsToObtain.Add(itemsValue.Item, itemsValue.ItemCount);
                }
            }
            // Only additions are watched. Items lost later do not reduce ObtainedItemsCount.
            MonoBehaviourSingleton<GameStateManager>.Instance.ItemInventoryManager.ItemAddedEvent += OnObtainItemListen;
            base.Initialize();
        }

        protected override void Terminate()
        {
            MonoBehaviourSingleton<GameStateManager>.Instance.ItemInventoryManager.ItemAddedEvent -= OnObtainItemListen;
        }

        /// <summary>
        /// Re-checks completion against the current count, for example when the objective starts
        /// already satisfied.
        /// </summary>
        public void PostEvaluate()
        {
            if (ObtainedItemsCount >= ItemsToObtain.Count)
            {
                Evaluate();
            }
        }

        private void OnObtainItemListen(Item item, int count, InventoryItemEventType eventType)
        {
            foreach (var itemToObtain in ItemsToObtain)
            {
                // Matches only an event whose count equals the required count exactly. Example:
                // needing 3 and picking up 1 three times never matches.
                if (itemToObtain.Key == item && itemToObtain.Value == count)
                {
                    ObtainedItemsCount++;
                }
            }

            if (ObtainedItemsCount >= ItemsToObtain.Count)
            {
                Evaluate();
            }
        }
    }
}
