/*
 * Checks interaction in a started game: the player is moved with goto, presses Interact, and the
 * printed scene and audio lines show the outcome for item, spell and quest pickups, chests, spell
 * obstacles, a full inventory and rule-set gating. Prompts and notifications are found by their
 * "(Clone)" names. GameObject.Find only returns active objects, so a null result means the object
 * is hidden or gone.
 */
using System.Linq;
using Gameplay.Character.Player.Input;
using Gameplay.Collectable;
using UnityEngine;
using Utility;
using Xunit;

public class InteractTests : GameTest
{
    public InteractTests() => StartGame();

    private static GameObject Prompt => GameObject.Find("InteractionPrompt(Clone)");

    [Fact]
    public void PickingUpAnItemNotifiesAddsItAndReturnsThePromptAndTheNotificationToTheirPools()
    {
        // Being near the Herb parents a prompt instance under the Herb's PromptPoint.
        Assert.Contains("Herb/PromptPoint/InteractionPrompt(Clone)", Run("goto Herb", "show"));
        string printed = Run("press Interact", "show");

        Assert.Contains("SFX_PickUpItem_01 plays on SFX", printed);
        Assert.Contains("Bottom/Notification(Clone)/Text: \"Picked up 2x Herb\"", printed);
        Assert.Equal(2, Count(World.Herb));
        Assert.Null(GameObject.Find("Herb"));
        Assert.Null(Prompt);
        // The notification must still exist at 5.9 s and be gone by 6.1 s, which brackets its
        // display time.
        Run("wait 5.9");
        Assert.NotNull(GameObject.Find("Notification(Clone)"));
        Run("wait 0.2");
        Assert.Null(GameObject.Find("Notification(Clone)"));
        // The same notification object is shown again for the next pickup after returning to its
        // pool.
        Assert.Contains("Bottom/Notification(Clone)/Text: \"Picked up 1x Gem\"", Run("goto Chest", "press Interact", "show"));
    }

    [Fact]
    public void AChestPlaysItsClipGivesItsItemOnceAndItsStarStops()
    {
        // Interacts twice, then leaves and comes back to interact a third time, yet only one open
        // animation and one Gem may result.
        string printed = Run("goto Chest", "press Interact", "press Interact", "goto Spawn", "goto Chest", "press Interact");
        UnityEngine.UI.Image star = GameObject.Find("Chest").transform.Find("Star").GetComponent<UnityEngine.UI.Image>();
        float starAlpha = star.color.a;
        Run("wait 2");

        Assert.Single(printed.Split('\n'), l => l.Contains("[Animator] Chest plays ChestOpen"));
        Assert.Equal(1, Count(World.Gem));
        // The star's alpha, recorded right after opening, must not change over the next 2 s.
        Assert.Equal(starAlpha, star.color.a);
    }

    [Fact]
    public void ASpellPickupAddsTheSpell()
    {
        Assert.Contains("\"Picked up Fire\"", Run("goto FireSpell", "press Interact", "show"));
        Assert.Contains(World.Fire, Game.SpellInventoryManager.SpellsCopy);
    }

    [Fact]
    public void ASpellObstacleStaysWithoutItsSpellEquippedAndClearsWithIt()
    {
        Assert.Contains("SFX_SpellWrongUse plays", Run("goto IceWall", "press Interact"));
        Assert.NotNull(GameObject.Find("IceWall"));
        Assert.NotNull(Prompt);

        Game.SpellInventoryManager.ChangeEquippedSpell(World.Fire);
        Assert.Contains("SFX_RightSpellUsed_01 plays", Run("press Interact"));
        Assert.Null(GameObject.Find("IceWall"));
    }

    [Fact]
    public void AQuestPickupStartsItsQuest()
    {
        // The expected text has two spaces before "Quest", so it must match the printed
        // notification exactly.
        Assert.Contains("Top/Notification(Clone)/Text: \"Started new  Quest The Lost Scroll\"", Run("goto Scroll", "press Interact", "show"));
        Assert.Contains(World.LostScroll, Game.QuestInventoryManager.QuestsCopy);
        Assert.Null(GameObject.Find("Scroll"));
    }

    [Fact]
    public void FocusFollowsThePlayerAndInteractWithNothingInReachDoesNothing()
    {
        Run("goto Herb");
        Assert.Equal("PromptPoint", Prompt.transform.parent.name);
        Run("goto Spawn", "press Interact");
        Assert.Null(Prompt);
        Assert.Equal(0, Count(World.Herb));
    }

    [Fact]
    public void AFullInventoryLeavesANewItemInTheWorldAndLogsTheOverflow()
    {
        // Eighteen distinct filler items take every slot, so the Herb pickup has nowhere to go.
        for (int i = 0; i < 18; i++)
        {
            Game.ItemInventoryManager.TryAddItem(Engine.Asset<Item>("Filler" + i), 1);
        }

        // The overflow exception is printed rather than thrown out of Run, and the Herb stays in
        // the world.
        Assert.Contains("[InventoryOverflowException]", Run("goto Herb", "press Interact"));
        Assert.NotNull(GameObject.Find("Herb"));
    }

    [Fact]
    public void InteractIsDeliveredOnlyUnderARuleSetThatAllowsIt()
    {
        // Under the DefaultUI rule set the same Interact press reaches nothing. Switching to
        // Gameplay lets the next press pick up both Herbs.
        MonoBehaviourSingleton<RuleSetManager>.Instance.EnableRuleSet(RuleSet.DefaultUI);
        Run("goto Herb", "press Interact");
        Assert.Equal(0, Count(World.Herb));

        MonoBehaviourSingleton<RuleSetManager>.Instance.EnableRuleSet(RuleSet.Gameplay);
        Run("press Interact");
        Assert.Equal(2, Count(World.Herb));
    }
}
