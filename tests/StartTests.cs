/*
 * Checks the start-up flow end to end through the shared test harness: the boot screen, starting a
 * game, and quitting. Each test drives the game with text commands and reads back printed state.
 * The quit test runs the real entry point with console input and then checks what quest assignment
 * does once the game has quit.
 */
using System;
using System.IO;
using App;
using Gameplay.Character.NPC;
using Gameplay.QuestSystem;
using UnityEngine;
using Utility;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void BootShowsTheMainMenuWithStartSelectedAndMenuMusic()
    {
        // Only the boot state is read here; no input is sent first.
        string screen = Run("show");

        Assert.Contains("Scenes: Persistent, MainMenu (active)", screen);
        Assert.Contains("Rule set: DefaultUI", screen);
        Assert.Contains("Selected: Start", screen);
        Assert.Contains("Image MainMenu/Start/SelectIndicator(Clone): Arrow", screen);
        Assert.Contains("Playing: Music_MainMenu on Music", screen);
    }

    [Fact]
    public void StartingAGameSwapsTheMenuForTheGameplayScene()
    {
        string after = Run("submit", "wait 3", "show");

        Assert.Contains("Scenes: Persistent, Gameplay (active)", after);
        Assert.Contains("Rule set: Gameplay", after);
    }

    [Fact]
    public void QuitReachesTheScriptsAndEndsTheProgramWithZero()
    {
        // Each line of the reader is one command, so Main reads and runs them in order before it
        // returns.
        Console.SetIn(new StringReader("select Quit\nsubmit\nwait 2\n"));

        Assert.Equal(0, Program.Main());
        Assert.True(Engine.QuitRequested);
        // Quest assignment is driven directly through the event system after quitting, and the
        // test expects the quest inventory to stay empty.
        NPCSettings npc = Engine.Asset<NPCSettings>("Elder");
        Quest quest = Engine.Asset<Quest>("Errand", q => q.QuestObjectives.Add(Engine.Asset<TalkObjective>("Talk", o => o.NPCSettings = npc)));
        MonoBehaviourSingleton<QuestEventSystem>.Instance.OnQuestAssign(quest);
        Assert.Empty(MonoBehaviourSingleton<GameStateManager>.Instance.QuestInventoryManager.QuestsCopy);
    }
}
