/*
 * Objective completed by handing items to a given NPC. Once initialized, it listens for dialogue
 * start requests. While its quest is in the evaluation process, a request for the configured NPC,
 * with every required item held in at least the required number, completes the objective and
 * removes those items from the inventory.
 */
using System.Collections.Generic;
using App;
using Gameplay.Character.NPC;
using Gameplay.Collectable;
using Gameplay.Dialogue;
using SaveSystem;
using UnityEngine;
using Utility;
using Utils;

namespace Gameplay.QuestSystem
{
    [CreateAssetMenu(fileName = "newSupplyObjective", menuName = "Calvomex/QuestSystem/QuestObjective/SupplyObjective")]
    public class SupplyObjective : QuestObjective
    {
        [Tooltip("NPCSettings of the NPC that should be talked to, to supply the items.")]
        public NPCSettings NPCSettings;

        [Tooltip("Items that should be supplied an NPC")]
        [SerializeField]
        private List<ItemsValues> items = new List<ItemsValues>();
        
        public Dictionary<Item, int> ItemsToSupply { get; } = new Dictionary<Item, int>();

        private ItemInventoryManager itemInventoryManager;

        public override void Initialize()
        {
            if (initialized)
            {
                return;
            }

            // Cached here, so the listener below relies on Initialize having run first.
            itemInventoryManager = MonoBehaviourSingleton<GameStateManager>.Instance.ItemInventoryManager;
            foreach (var itemsValue in items)
            {
                // For duplicate item entries only the first count is kept.
                if (!ItemsToSupply.ContainsKey(itemsValue.Item))
                {
                    ItemsToSupply.Add(itemsValue.Item, itemsValue.ItemCount);
                }
            }
            // Listens to start requests, so the check happens before the dialogue itself runs.
            MonoBehaviourSingleton<DialogueEventSystem>.Instance.RequestDialogueStartEvent += OnSupplyObjectiveListen;
            
            base.Initialize();
        }

        protected override void Terminate()
        {
            MonoBehaviourSingleton<DialogueEventSystem>.Instance.RequestDialogueStartEvent -= OnSupplyObjectiveListen;
        }

        private void OnSupplyObjectiveListen(NPCSettings settings)
        {
            // Set by the start_evaluation command. Outside it, dialogue starts are ignored.
            if (!QuestParent.IsInEvaluationProcess)
            {
                return;
            }
            
            foreach (var itemToSupply in ItemsToSupply)
            {
                // One required item missing from the inventory, or held short, ends the whole check.
                if (!itemInventoryManager.TryGetItemCount(itemToSupply.Key, out var count))
                {
                    return;
                }

                // Needing 3 of an item while holding 2 returns here. The NPC check sits inside the
                // loop, so with an empty item list any NPC's dialogue start completes the
                // objective.
                if (itemToSupply.Value > count || NPCSettings.Id != settings.Id)
                {
                    return;
                }
            }

            // Evaluate runs once all items are satisfied. Items are removed only after
            // completion, so progression listeners see the inventory before removal.
            Evaluate();
            foreach (var itemToSupply in ItemsToSupply)
            {
                // Removes exactly the required count and leaves any surplus: holding 5 with 3
                // required leaves 2.
                itemInventoryManager.TryRemoveItem(itemToSupply.Key, itemToSupply.Value);
            }
        }
    }
}
