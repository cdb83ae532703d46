/*
 * Exercises the inventory, quest log, radial spell menu and settings screens of a started game
 * through text commands. The tests check the active rule set, the selected element and text fields
 * in the printed scene dump. Sprite takes a path like "Root/Child/Leaf": it finds the active root
 * object by name, looks up the rest as a child path under it, and returns the Image's sprite name,
 * or null when no sprite is set.
 */
using Gameplay.Collectable;
using UI.Inventory;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    public MenuTests() => StartGame();

    private static string Sprite(string path) => GameObject.Find(path.Split('/')[0]).transform.Find(path.Substring(path.IndexOf('/') + 1))
        .GetComponent<Image>().sprite?.name;

    [Fact]
    public void TheInventoryListsTheItemsInOrderWithDetailsAndClosesTheGapOfARemovedOne()
    {
        Run("press DisplayInventory");
        // Opening the inventory while empty shows no item details. The next press closes it before
        // the items are picked up.
        Assert.Null(GameObject.Find("ItemDetails"));
        Run("press DisplayInventory", "goto Herb", "press Interact", "goto Chest", "press Interact");

        string open = Run("press DisplayInventory", "show");
        Assert.Contains("Rule set: Inventory", open);
        // All 18 slots exist even though only two items are held.
        Assert.Equal(18, Object.FindObjectsOfType<ItemSlot>().Length);
        Assert.Contains("Selected: ItemSlot(Clone)", open);
        Assert.Contains("ItemName: \"Herb\"", open);
        Assert.Contains("ItemType: \"Interactable\"", open);
        Assert.Contains("ItemDescription: \"A bitter leaf that grows by the path.\"", open);
        // (?s) lets . match across lines, so the Herb slot with count 2 must come before the Gem
        // slot with count 1.
        Assert.Matches("(?s)HerbIcon.*Count: \"2\".*GemIcon.*Count: \"1\"", open);
        Assert.DoesNotContain("ItemName", Run("select ItemSlot(Clone)#5", "show"));

        Game.ItemInventoryManager.TryRemoveItem(World.Herb, 2);
        // Removing both Herbs moves the Gem into the first slot, with no gap left behind.
        Assert.Equal("GemIcon", Object.FindObjectsOfType<ItemSlot>()[0].transform.Find("Icon").GetComponent<Image>().sprite.name);
        Assert.DoesNotContain("ItemName", Run("select ItemSlot(Clone)#2", "show"));
        Assert.Contains("Rule set: Gameplay", Run("press DisplayInventory", "show"));
    }

    [Fact]
    public void TheQuestLogShowsActiveQuestsWithNumberedObjectivesAndMovesFinishedOnes()
    {
        string active = Run("goto Scroll", "press Interact", "press DisplayQuest", "show");
        Assert.Contains("Rule set: Quest", active);
        Assert.Contains("ActiveQuests/QuestSlot(Clone)/Title: \"The Lost Scroll\"", active);
        // The description and the objective list share one text field, with the objective numbered
        // from 1.
        Assert.Contains("Bring the scroll back to the well.\n1. Go to the old well\"", active);

        Assert.Contains("SFX_QuestCompleted_01 plays", Run("press DisplayQuest", "goto Well"));
        // The second tab button shows finished quests, and the moved quest's slot gets selection.
        Run("press DisplayQuest", "click TabButton(Clone)#2");
        string finished = Run("show");
        Assert.Contains("FinishedQuests/QuestSlot(Clone)/Title: \"The Lost Scroll\"", finished);
        Assert.Contains("Selected: QuestSlot(Clone)", finished);
    }

    [Fact]
    public void TheRadialMenuHighlightsByDirectionAndEquipsOnRelease()
    {
        Run("hold DisplayRadialMenu", "release DisplayRadialMenu");
        // Releasing the radial menu with no spells owned equips nothing.
        Assert.Null(Game.SpellInventoryManager.EquippedSpell);
        Run("goto FireSpell", "press Interact", "goto WindSpell", "press Interact");

        Assert.Contains("Rule set: RadialSpellMenu", Run("hold DisplayRadialMenu", "show"));
        RectTransform[] entries = System.Array.ConvertAll(Object.FindObjectsOfType<UI.RadialMenu.RadialMenuEntry>(), e => (RectTransform)e.transform);
        Assert.True((entries[0].anchoredPosition - new Vector2(300, 0)).magnitude < 0.01f);
        // The two spell entries sit 300 units to either side of the centre on the x axis.
        Assert.True((entries[1].anchoredPosition - new Vector2(-300, 0)).magnitude < 0.01f);
        Run("stick -1 0");
        // Equipping changes as soon as the stick points at an entry, before release.
        Assert.Equal("WindIcon", Sprite("EquippedSpell/EquippedIcon"));
        Run("release DisplayRadialMenu", "hold DisplayRadialMenu");
        Assert.Single(Object.FindObjectsOfType<UI.RadialMenu.RadialMenuEntry>(), e => e.GetComponent<Image>().sprite.name == "EntryFrameSelected");
        // A stick reset followed by a mouse move to the right switches the highlight back to Fire.
        Run("stick -1 0", "stick 0 0", "mouse 1900 540");
        Assert.Equal("FireIcon", Sprite("EquippedSpell/EquippedIcon"));

        Run("release DisplayRadialMenu");
        Assert.Same(World.Fire, Game.SpellInventoryManager.EquippedSpell);
        Run("hold DisplayRadialMenu", "mouse 0 540");
        Game.SpellInventoryManager.TryRemove(World.Wind);
        // Wind is removed while the menu is still open, and the release must neither throw nor
        // change the equipped Fire spell.
        Assert.DoesNotContain("Exception", Run("release DisplayRadialMenu"));
        Assert.Same(World.Fire, Game.SpellInventoryManager.EquippedSpell);
    }

    [Fact]
    public void SettingsStayOpenSetTheMixerAndExitToANewGame()
    {
        Assert.Contains("Rule set: Settings", Run("press DisplaySettings", "wait 1", "show"));
        string mixer = Run("slide MusicSlider 0.1", "slide SfxSlider 0.5", "show");
        // These are the mixer levels the two slider values must produce, with Ambience left at its
        // own level.
        Assert.Contains("MusicVolume -20 dB, AmbienceVolume -6 dB, SFXVolume -16 dB", mixer);
        Assert.Contains("Rule set: Gameplay", Run("press DisplaySettings", "show"));
        // UIClose closes the settings screen just as a second DisplaySettings press does.
        Assert.Contains("Rule set: Gameplay", Run("press DisplaySettings", "press UIClose", "show"));

        Run("goto Herb", "press Interact", "goto Chest", "press DisplaySettings", "click Exit");
        string menu = Run("wait 3", "show");
        Assert.Contains("Scenes: MainMenu, Persistent (active)", menu);
        Assert.Contains("Selected: Start", menu);
        string newGame = Run("submit", "wait 3", "press Interact", "press DisplaySettings");
        // Exit returns to the main menu, and the new game started from there begins with an empty
        // inventory.
        Assert.Empty(Game.ItemInventoryManager.ItemsCopy);
        Assert.Single(newGame.Split('\n'), l => l.Contains("SFX_OpenMenu_01"));
        // Exactly one menu-open sound and no close sound must play after the new game starts.
        Assert.DoesNotContain("SFX_CloseMenu_01", newGame);
        Assert.DoesNotContain("Exception", newGame);
    }
}
