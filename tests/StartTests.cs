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
        string screen = Run("show");

        Assert.Contains("Scenes: Persistent, MainMenu (active)", screen);
        Assert.Contains("Rule set: DefaultUI", screen);
        Assert.Contains("Selected: Start", screen);
        Assert.Contains("Image MainMenu/Start/SelectIndicator(Clone): Arrow", screen);
        Assert.Contains("Playing: Music_MainMenu on Music", screen);
        Assert.Contains("There is no object named 'Nothing'.", Run("click Nothing"));
    }

    [Fact]
    public void StartingAGameFadesTheMusicAndSwapsTheMenuForTheGameplayScene()
    {
        string during = Run("submit", "wait 0.5", "show");
        string after = Run("wait 3", "show");

        Assert.Contains("MasterVolume -80 dB", during);
        Assert.Contains("Scenes: Persistent, Gameplay (active)", after);
        Assert.Contains("Rule set: Gameplay", after);
        Assert.Contains("MasterVolume 0 dB", after);
    }

    [Fact]
    public void QuitReachesTheScriptsAndEndsTheProgramWithZero()
    {
        Console.SetIn(new StringReader("select Quit\nsubmit\nwait 2\n"));

        Assert.Equal(0, Program.Main());
        Assert.True(Engine.QuitRequested);
        Assert.Contains("The game has quit.", Log.ToString());
        NPCSettings npc = Engine.Asset<NPCSettings>("Elder");
        Quest quest = Engine.Asset<Quest>("Errand", q => q.QuestObjectives.Add(Engine.Asset<TalkObjective>("Talk", o => o.NPCSettings = npc)));
        MonoBehaviourSingleton<QuestEventSystem>.Instance.OnQuestAssign(quest);
        Assert.Empty(MonoBehaviourSingleton<GameStateManager>.Instance.QuestInventoryManager.QuestsCopy);
    }
}
