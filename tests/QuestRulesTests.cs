/*
 * Tests quest rules without the scene host. Each test resets and boots the engine with its log
 * captured, builds quests and objectives as assets, and drives them through QuestEventSystem,
 * DialogueEventSystem and the game state's item inventory. Objectives get their fields from name
 * and value pairs passed to World.Set. Talking is simulated by raising the dialogue-end event for
 * the single NPC asset, so every TalkObjective here targets that NPC.
 */
using System.Collections.Generic;
using System.IO;
using SaveSystem;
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
    private readonly PlaceData mill = Engine.Asset<PlaceData>("Mill", p => p.Id = "mill");
    private readonly Item herb = Engine.Asset<Item>("Herb");
    private readonly Item gem = Engine.Asset<Item>("Gem");
    private readonly StringWriter log = new StringWriter();

    public QuestRulesTests()
    {
        // Reset comes first, then the log is attached, and boot comes last, so messages from
        // booting already reach this test's log.
        Engine.Reset();
        Engine.Output = log;
        Engine.Boot();
        // The game state's quest inventory listens to the quest events from here on.
        _ = MonoBehaviourSingleton<GameStateManager>.Instance;
    }

    private static ItemInventoryManager Items => MonoBehaviourSingleton<GameStateManager>.Instance.ItemInventoryManager;
    private static QuestEventSystem Quests => MonoBehaviourSingleton<QuestEventSystem>.Instance;

    /// <summary>
    /// Uses the title as both Id and Title, so each quest in a test needs a distinct title.
    /// </summary>
    private Quest NewQuest(string title, params QuestObjective[] objectives) =>
        Engine.Asset<Quest>(title, q => { q.Id = title; q.Title = title; q.QuestObjectives.AddRange(objectives); });

    private T Objective<T>(string name, params object[] fields) where T : QuestObjective =>
        Engine.Asset<T>(name, o => World.Set(o, fields));

    private TalkObjective Talk(string name) => Objective<TalkObjective>(name, "NPCSettings", npc);

    private void TalkToNpc() => MonoBehaviourSingleton<DialogueEventSystem>.Instance.OnDialogueEndEvent(npc);

    [Fact]
    public void AQuestWithoutObjectivesOrWithAnUnfinishedRequiredQuestDoesNotStart()
    {
        Quest empty = NewQuest("Empty");
        Quest first = NewQuest("First", Talk("FirstTalk"));
        Quest second = NewQuest("Second", Talk("SecondTalk"));
        second.RequiredQuest = first;

        // Three cases must refuse to start: a quest with no objectives, a quest whose required
        // quest is unfinished, and a quest that has already started.
        Assert.False(empty.TryStartQuest());
        Assert.False(second.TryStartQuest());
        Assert.True(first.TryStartQuest());
        Assert.False(first.TryStartQuest());
    }

    [Fact]
    public void AQuestFinishesOnlyWhenItsLastObjectiveIsConcludedAndGrantsRewardsOnce()
    {
        Item coin = Engine.Asset<Item>("Coin");
        Quest quest = NewQuest("Errand", Talk("Talk"));
        quest.RewardItems.Add(new ItemsValues(coin, 3));
        Assert.True(quest.TryStartQuest());

        Assert.False(quest.TryFinishQuest());
        TalkToNpc();
        // Completing the only objective is not enough: finishing also needs
        // ConcludedLastObjective.
        Assert.False(quest.TryFinishQuest());
        quest.ConcludedLastObjective = true;
        Assert.True(quest.TryFinishQuest());
        Assert.True(quest.TryFinishQuest());

        Assert.True(Items.TryGetItemCount(coin, out int count));
        // The second successful finish must not pay again, so the coin count stays at 3.
        Assert.Equal(3, count);
    }

    [Fact]
    public void ObjectivesCompleteOnlyInTheirOrder()
    {
        TalkObjective talk = Talk("Talk");
        GotoObjective reach = Objective<GotoObjective>("Goto", "PlaceData", mill);
        Quest quest = NewQuest("Mill", talk, reach);
        Quests.OnQuestAssign(quest);

        // Reaching the mill before the talk is done is ignored, because only the current objective
        // advances.
        Quests.OnGotoTrigger(mill);
        Assert.False(reach.Completed);
        TalkToNpc();
        Assert.Same(reach, quest.CurrentQuestObjective);
        Quests.OnGotoTrigger(mill);
        Assert.True(reach.Completed && quest.IsAtLastObjective());
    }

    [Fact]
    public void ObtainCompletesOnlyWhenEachItemIsHeldInItsRequiredCount()
    {
        ObtainObjective obtain = Objective<ObtainObjective>("Obtain", "items", new List<ItemsValues> { new ItemsValues(herb, 2), new ItemsValues(gem, 1) });
        Quests.OnQuestAssign(NewQuest("Herbs", obtain));

        Items.TryAddItem(herb, 1);
        Items.TryAddItem(herb, 2);
        Items.TryAddItem(herb, 1);
        // The herb total reaches 4, which covers the 2 needed, but the objective stays open until
        // the Gem is also held.
        Assert.False(obtain.Completed);
        Items.TryAddItem(gem, 1);
        Assert.True(obtain.Completed);
    }

    [Fact]
    public void SupplyTakesAllTheItemsOnlyDuringEvaluationAndOnceAllAreHeld()
    {
        SupplyObjective supply = Objective<SupplyObjective>("Supply", "NPCSettings", npc, "items",
            new List<ItemsValues> { new ItemsValues(herb, 2), new ItemsValues(gem, 1) });
        Quest quest = NewQuest("Tea", supply);
        Quests.OnQuestAssign(quest);
        Items.TryAddItem(herb, 2);
        quest.IsInEvaluationProcess = true;
        MonoBehaviourSingleton<DialogueEventSystem>.Instance.OnRequestDialogueStart(npc);
        // With evaluation on but the Gem missing, nothing completes and the herbs are kept.
        Assert.False(supply.Completed);
        Assert.True(Items.TryGetItemCount(herb, out _));

        Items.TryAddItem(gem, 1);
        quest.IsInEvaluationProcess = false;
        MonoBehaviourSingleton<DialogueEventSystem>.Instance.OnRequestDialogueStart(npc);
        // All items are now held, but evaluation is off, so the dialogue start still does nothing.
        Assert.False(supply.Completed);
        quest.IsInEvaluationProcess = true;
        MonoBehaviourSingleton<DialogueEventSystem>.Instance.OnRequestDialogueStart(npc);
        Assert.True(supply.Completed);
        // Completing takes every required item, leaving neither Herb nor Gem.
        Assert.False(Items.TryGetItemCount(herb, out _) || Items.TryGetItemCount(gem, out _));
    }

    [Fact]
    public void AssigningAnActiveQuestOrFinishingAFinishedOneIsLogged()
    {
        Quest quest = NewQuest("Once", Talk("Talk"));
        Quests.OnQuestAssign(quest);
        Quests.OnQuestAssign(quest);
        // Assigning a quest that is already active is logged as an exception rather than thrown.
        Assert.Contains("[QuestInventoryMismatchException]", log.ToString());

        TalkToNpc();
        quest.ConcludedLastObjective = true;
        Quests.OnQuestFinish(quest);
        // Counts the pieces the log splits into at the marker, so one more logged exception adds
        // exactly one piece.
        int logged = log.ToString().Split("[QuestInventoryMismatchException]").Length;
        Quests.OnQuestFinish(quest);
        Assert.Equal(logged + 1, log.ToString().Split("[QuestInventoryMismatchException]").Length);
        // The repeated finish is logged, but the quest appears only once among finished quests.
        Assert.Single(MonoBehaviourSingleton<GameStateManager>.Instance.QuestInventoryManager.FinishedQuestsCopy);
    }
}
