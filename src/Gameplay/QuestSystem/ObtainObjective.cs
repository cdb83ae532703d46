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
        /// Counts the distinct items whose held count has reached the required count.
        /// </summary>
        public int ObtainedItemsCount { get; private set; }
        public Dictionary<Item, int> ItemsToObtain { get; } = new Dictionary<Item, int>();
        private readonly HashSet<Item> obtainedItems = new HashSet<Item>();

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

        /// <summary>
        /// A new quest copy hooking this shared objective starts it with nothing obtained.
        /// </summary>
        protected override void ResetValues()
        {
            base.ResetValues();
            ObtainedItemsCount = 0;
            obtainedItems.Clear();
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
                // The event's count is the held count. Each item counts once, on the first event
                // that holds at least the required count: needing 3, holding 1 and picking up 2
                // matches.
                if (itemToObtain.Key == item && itemToObtain.Value <= count && obtainedItems.Add(item))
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
