/*
 * Plays conversations with the elder through the harness and checks dialogue typing, skipping,
 * options, facing and the quest line. A new game is started before each test. The helper Talk
 * clicks through a whole conversation, so the quest test can chain mill, herb and reward steps,
 * then exit to the menu and start again to see the quest line begin from the start.
 */
using Gameplay.Character.Common;
using Gameplay.Character.NPC;
using Gameplay.Collectable;
using Gameplay.QuestSystem;
using UnityEngine;
using Xunit;

public class TalkTests : GameTest
{
    public TalkTests() => StartGame();

    /// <summary>
    /// Looked up by name each time it is read, so after a restart it finds the new scene's elder.
    /// </summary>
    private static NPCController Elder => GameObject.Find("Elder").GetComponent<NPCController>();

    /// <summary>Talks to the elder, pressing Proceed through the lines and submitting the option asked for.</summary>
    private string Talk(int option = 1)
    {
        string printed = Run("goto Elder", "press Interact");
        // The loop runs while the dialogue panel exists and stops after 40 rounds, so a
        // conversation that never closes fails the test instead of hanging. An Options alpha above
        // 0.99 means the choices are fully shown and one is submitted. Otherwise Proceed advances
        // the line.
        for (int i = 0; i < 40 && GameObject.Find("DialoguePanel") != null; i++)
        {
            printed += GameObject.Find("Options").GetComponent<CanvasGroup>().alpha > 0.99f
                ? Run($"submit DialogueOptionView(Clone)#{option}", "wait 1.2")
                : Run("press Proceed", "wait 0.7");
        }
        return printed;
    }

    [Fact]
    public void ADialogueTypesItsLinesOffersItsOptionsAndClosesAtTheEnd()
    {
        // Pressing Proceed with no dialogue open must not print an exception.
        Assert.DoesNotContain("Exception", Run("press Proceed", "wait 1"));
        Run("goto Spawn", "goto Elder", "press Interact", "wait 1");
        Assert.Equal(StateType.Talk, Elder.State);
        // The elder must have turned to face roughly along the positive x axis.
        Assert.True(Vector3.Dot(Elder.transform.forward, Vector3.right) > 0.99f);
        // After one second the line is only partly typed.
        Assert.Contains("DialogueText: \"Welcom\"", Run("show"));
        Assert.Contains("[Audio] SFX_W plays on Speech at volume 1, pitch 1.2", Log.ToString());

        // Proceed pressed during typing completes the line at once and shows the proceed arrow.
        string skipped = Run("press Proceed", "wait 0.2", "show");
        Assert.Contains("DialogueText: \"Welcome, traveller. The old mill has gone quiet.\"", skipped);
        Assert.Contains("ProceedIndicator: ProceedArrow", skipped);
        // Options appear only after a short delay, not at once when the line ends.
        Assert.DoesNotContain("OptionText", Run("press Proceed", "wait 0.3", "show"));
        Assert.Contains("OptionText: \"Not today.\"", Run("wait 0.5", "show"));

        Assert.Contains("DialogueText: \"Then another time.\"", Run("submit DialogueOptionView(Clone)#3", "submit DialogueOptionView(Clone)#2", "wait 1.2", "press Proceed", "wait 0.2", "show"));
        Assert.Contains("Rule set: Gameplay", Run("press Proceed", "wait 0.7", "show"));
        Assert.Equal(StateType.Idle, Elder.State);
        Assert.Empty(Game.QuestInventoryManager.QuestsCopy);
    }

    [Fact]
    public void TheElderQuestLineRunsToItsRewardsAndStartsAfreshInANewGame()
    {
        // Option 1 accepts the first quest.
        Assert.Contains("Started new  Quest The Quiet Mill", Talk(1) + Run("show"));
        // Talking again must not add a second copy of the quest.
        Talk();
        Assert.Single(Game.QuestInventoryManager.QuestsCopy);
        Assert.Empty(Game.QuestInventoryManager.FinishedQuestsCopy);

        Run("goto Mill");
        Assert.Contains("Finished  Quest The Quiet Mill", Talk() + Run("show"));
        // Finishing the mill quest pays three coins.
        Assert.Equal(3, Count(World.Coin));
        // Two quick presses after the first line advance one line only.
        Run("goto Elder", "press Interact", "wait 0.5", "press Proceed", "wait 0.2", "press Proceed", "wait 0.3", "press Proceed");
        Assert.Contains("DialogueText: \"One", Run("wait 1.2", "show"));
        Assert.Contains("Started new  Quest Herbs for Tea", Talk() + Run("show"));

        Run("goto Herb", "press Interact");
        Talk();
        // Both herbs are held before the hand-in, and all are taken when the quest finishes.
        Assert.Equal(2, Count(World.Herb));
        Assert.Contains("Finished  Quest Herbs for Tea", Talk() + Run("show"));
        Assert.Equal(0, Count(World.Herb));
        Assert.Equal(2, Game.QuestInventoryManager.FinishedQuestsCopy.Count);
        // The elder's dialogue now starts from the node for a finished herb quest.
        Assert.Equal("HerbsComplete", World.Elder.YarnData.StartNode);

        // Exiting to the menu and starting again must reset quests and dialogue.
        Run("press DisplaySettings", "click Exit", "wait 3");
        StartGame();
        Assert.Contains("Started new  Quest The Quiet Mill", Talk(1) + Run("show"));
        Run("goto Mill");
        Talk();
        Talk();
        Run("goto Chest", "press Interact");
        Assert.Equal("Gather two herbs", Game.QuestInventoryManager.QuestsCopy[0].CurrentQuestObjective.Description);
    }
}
