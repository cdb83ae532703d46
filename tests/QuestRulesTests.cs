using System.Collections.Generic;
using App;
using Gameplay.Character.NPC;
using Gameplay.Collectable;
using Gameplay.Dialogue;
using Gameplay.QuestSystem;
using UnityEngine;
using Utility;
using Xunit;

public class QuestRulesTests
{
    private readonly NPCSettings npc = Engine.Asset<NPCSettings>("Elder", n => n.Id = "elder");

    public QuestRulesTests()
    {
        Engine.Reset();
        Engine.Boot();
    }

    private Quest NewQuest(string title, Quest required = null, params ItemsValues[] rewards) =>
        Engine.Asset<Quest>(title, q =>
        {
            q.Id = title;
            q.Title = title;
            q.RequiredQuest = required;
            q.RewardItems.AddRange(rewards);
            q.QuestObjectives.Add(Engine.Asset<TalkObjective>(title + "Talk", o => o.NPCSettings = npc));
        });

    private void TalkToNpc() => MonoBehaviourSingleton<DialogueEventSystem>.Instance.OnDialogueEndEvent(npc);

    [Fact]
    public void AQuestWithoutObjectivesOrWithAnUnfinishedRequiredQuestDoesNotStart()
    {
        Quest empty = Engine.Asset<Quest>("Empty");
        Quest first = NewQuest("First");
        Quest second = NewQuest("Second", first);

        Assert.False(empty.TryStartQuest());
        Assert.False(second.TryStartQuest());
        Assert.True(first.TryStartQuest());
        Assert.False(first.TryStartQuest());
    }

    [Fact]
    public void AQuestFinishesOnlyWhenItsLastObjectiveIsConcludedAndGrantsRewardsOnce()
    {
        Item coin = Engine.Asset<Item>("Coin");
        Quest quest = NewQuest("Errand", null, new ItemsValues(coin, 3));
        Assert.True(quest.TryStartQuest());

        Assert.False(quest.TryFinishQuest());
        TalkToNpc();
        Assert.False(quest.TryFinishQuest());
        quest.ConcludedLastObjective = true;
        Assert.True(quest.TryFinishQuest());
        Assert.True(quest.TryFinishQuest());

        Assert.True(MonoBehaviourSingleton<GameStateManager>.Instance.ItemInventoryManager.TryGetItemCount(coin, out int count));
        Assert.Equal(3, count);
    }
}
