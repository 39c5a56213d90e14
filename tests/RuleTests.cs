/*
 * Tests the rules in isolation: each rule test opens a level and calls ComboManager and
 * DialogueManager directly, reaching private members through Play.Call or reflection, or works on
 * PlayerData, SaveSystem, LevelPackage and MapManager on their own. Results are read from the slot
 * image names, the printed views, the saved file and the captured log. Restart inside a test gives
 * a second, fresh run.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on, in a running level or on the save data.</summary>
public class RuleTests : Play
{
    /// <summary>
    /// Looks a compound up by id in the board's own table, so the traits checked are the level's
    /// data.
    /// </summary>
    static Compound C(string id) => Board.compounds[id];

    /// <summary>
    /// A slot not yet filled keeps its scene name, Slot1 or Slot2, and a slot that was cleared
    /// reads empty.
    /// </summary>
    static string Slots() => Board.comboImage1.name + "+" + Board.comboImage2.name;

    void InLevel()
    {
        StartLevel();
        Talk();
    }

    [Fact]
    public void CategoryRecipesMatchOnEitherSideOrBoth()
    {
        InLevel();
        // A bracketed side matches any compound with that trait. For example, [hot] with earth
        // accepts fire and earth in either order, but not water.
        bool Valid(string comp1, string comp2, string a, string b) =>
            (bool)Call(Board, "IsValidComboAltResult", new ComboAlt(comp1, comp2, "x"), C(a), C(b));
        Assert.True(Valid("[hot]", "earth", "fire", "earth"));
        Assert.True(Valid("[hot]", "earth", "earth", "fire"));
        Assert.False(Valid("[hot]", "earth", "water", "earth"));
        Assert.True(Valid("air", "[gas]", "steam", "air"));
        Assert.False(Valid("air", "[gas]", "air", "water"));
        Assert.True(Valid("[liquid]", "[hot]", "fire", "mud"));
        Assert.False(Valid("[liquid]", "[hot]", "earth", "mud"));
        // A recipe with no bracketed side is not a valid category recipe; it returns false and
        // logs the pair and its result.
        Assert.False(Valid("fire", "water", "fire", "water"));
        Assert.Contains("log: Invalid alt combo found: fire + water = x", output.ToString());
    }

    [Fact]
    public void PlainRecipeMatchesInEitherOrderAndWinsOverACategoryRecipe()
    {
        InLevel();
        // Fire and mud fit both the plain brick recipe and a category recipe; the plain one is
        // used, so Brick is made and no category recipe for steam is learnt.
        Board.AddCompound("fire", false, false);
        Board.AddCompound("mud", false, false);
        Run("click Combine");
        Talk();
        Assert.Contains("Name \"Brick\"", Show("HistoryContent"));
        Assert.DoesNotContain(Data.knownComboAlts, c => c.result == "steam");
    }

    [Fact]
    public void AddCompoundFillsEmptySlotsFirstThenTheDropTarget()
    {
        InLevel();
        // Trace: fire fills slot 1. A second fire is refused, as it is already on the board. Water
        // fills the empty slot 2. With both slots full, earth goes in only when the second
        // argument is true, and then it replaces slot 1. Water, already present, is refused again.
        Board.AddCompound("fire", false, true);
        Assert.Equal("fire+Slot2", Slots());
        Board.AddCompound("fire", false, false);
        Assert.Equal("fire+Slot2", Slots());
        Board.AddCompound("water", true, false);
        Assert.Equal("fire+water", Slots());
        Board.AddCompound("earth", false, false);
        Assert.Equal("fire+water", Slots());
        Board.AddCompound("earth", true, false);
        Assert.Equal("earth+water", Slots());
        Board.AddCompound("water", true, false);
        Assert.Equal("earth+water", Slots());
        Board.RemoveCompound("water");
        Assert.Equal("earth+empty", Slots());
    }

    [Fact]
    public void LosePatienceEndsTheLevelOnZeroOrWhenAlreadyOut()
    {
        InLevel();
        // LosePatience(0) with a best compound set ends the level at once: the rating screen
        // opens, rating 1 is saved, and patience stays at 8.
        Board.SetBestCompound("steam", 1);
        Board.LosePatience(0);
        Assert.Contains("RatingScreen {open}", Show("RatingScreen"));
        Assert.Equal(1, SaveSystem.LoadPlayer().GetLevelRating("level1"));
        Assert.Equal(8, Board.currentPatience);

        Restart();
        InLevel();
        Board.SetBestCompound("lava", 2);
        // Losing all 8 empties patience and shows Angry without ending the level; AddCompound then
        // leaves Slot1 untouched.
        Board.LosePatience(8);
        Assert.Contains("PatienceFace [Angry]", Show("Patience"));
        Assert.DoesNotContain("{open}", Show("RatingScreen"));
        Board.AddCompound("fire", false, false);
        Assert.Equal("Slot1", Board.comboImage1.name);
        // Losing more while already out ends the level, shows 0, and saves the best compound's
        // rating of 2.
        Board.LosePatience(1);
        Assert.Contains("RatingScreen {open}", Show("RatingScreen"));
        Assert.Contains("PatienceText \"0\"", Show("Patience"));
        Assert.Equal(2, SaveSystem.LoadPlayer().GetLevelRating("level1"));
    }

    [Fact]
    public void CompoundCreateLooksUpTheIdThenATraitThenTheCatchAll()
    {
        InLevel();
        var dialogue = Object.FindObjectOfType<DialogueManager>();
        // Fires the event, waits for a dialogue to open, reads its text if there is one, then
        // clicks through it.
        string Said(string id)
        {
            dialogue.OnCompoundCreate(id);
            Run("wait 1");
            string text = Has("Continue") ? Show("DialogueText") : "";
            Talk();
            return text;
        }
        // Needs patience of at least 99, so it cannot pass. It is inserted at the head of the
        // private list to show that an unmet dialogue is skipped.
        var unmet = new Dialogue { triggerType = DialogueTriggerType.OnCompoundCreate, prereqPatienceMinimum = 99 };
        unmet.content.Add(new DialogueComponent { type = DialogueComponentType.Text, textContent = "Not yet." });
        ((List<Dialogue>)typeof(DialogueManager).GetField("onCompoundCreateDialogues", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialogue)).Insert(0, unmet);
        // Four brick creates give the brick line, then a trait line, then the catch-all, then
        // nothing: each dialogue plays only once.
        Assert.Contains("A brick! Show me.", Said("brick"));
        Assert.Contains("Something solid.", Said("brick"));
        Assert.Contains("Interesting...", Said("brick"));
        Assert.Equal("", Said("brick"));
    }

    [Fact]
    public void DialoguePrereqsAndConditionsHoldTheirBounds()
    {
        InLevel();
        var dialogue = Object.FindObjectOfType<DialogueManager>();
        // With patience 4 both bounds are inclusive: 4 to 4 passes, while a minimum of 5 or a
        // maximum of 3 fails. A default Dialogue passes.
        Board.currentPatience = 4;
        Assert.True(dialogue.CheckDialoguePrereqs(new Dialogue()));
        Assert.True(dialogue.CheckDialoguePrereqs(new Dialogue { prereqPatienceMinimum = 4, prereqPatienceMaximum = 4 }));
        Assert.False(dialogue.CheckDialoguePrereqs(new Dialogue { prereqPatienceMinimum = 5 }));
        Assert.False(dialogue.CheckDialoguePrereqs(new Dialogue { prereqPatienceMaximum = 3 }));
        Assert.False(dialogue.CheckDialoguePrereqs(new Dialogue { prereqPresentedCompoundIds = "steam" }));
        Board.presentedCompounds.Add(C("steam"));
        Assert.True(dialogue.CheckDialoguePrereqs(new Dialogue { prereqPresentedCompoundIds = "steam" }));
        // Every listed id must have been presented; lava has not been.
        Assert.False(dialogue.CheckDialoguePrereqs(new Dialogue { prereqPresentedCompoundIds = "steam,lava" }));

        bool Passes(DialogueCondition condition)
        {
            var component = new DialogueComponent { type = DialogueComponentType.Condition };
            component.conditions.Add(condition);
            return (bool)Call(dialogue, "DoesPassConditions", component);
        }
        Data.AddLevelRating("level1", null, 2);
        Data.AddLevelRating("level2", null, 1);
        var levels = DialogueCondition.DialogueConditionType.PassesLevels;
        // The ratings on the listed levels are summed: 2 + 1 = 3 passes the range 3 to 3 and fails
        // a minimum of 4, and level1 alone gives 2, which exceeds a maximum of 1.
        Assert.True(Passes(new DialogueCondition { type = levels, levelIds = "level1,level2", ratingMinimum = 3, ratingMaximum = 3 }));
        Assert.False(Passes(new DialogueCondition { type = levels, levelIds = "level1,level2", ratingMinimum = 4 }));
        Assert.False(Passes(new DialogueCondition { type = levels, levelIds = "level1", ratingMaximum = 1 }));
        var presented = DialogueCondition.DialogueConditionType.PresentedCompoundIds;
        Assert.True(Passes(new DialogueCondition { type = presented, presentedCompoundIds = "steam" }));
        // All listed compounds must have been presented, and brick has not been.
        Assert.False(Passes(new DialogueCondition { type = presented, presentedCompoundIds = "steam,brick" }));
        var patience = DialogueCondition.DialogueConditionType.PatienceAmount;
        Assert.True(Passes(new DialogueCondition { type = patience, patienceMinimum = 4, patienceMaximum = 4 }));
        Assert.False(Passes(new DialogueCondition { type = patience, patienceMinimum = 5 }));
        Assert.False(Passes(new DialogueCondition { type = patience, patienceMaximum = 3 }));
    }

    [Fact]
    public void ConditionSubContentPlaysInOrderAndTagsTypeAtOnce()
    {
        InLevel();
        var dialogue = Object.FindObjectOfType<DialogueManager>();
        // A leading tag is returned together with the character after it, so tags never show
        // half-typed; a lone tag comes back whole, and a plain first character comes back alone.
        Assert.Equal("<b>s", Call(dialogue, "GetNextCharacterToType", "<b>sturdy</b>"));
        Assert.Equal("<i>", Call(dialogue, "GetNextCharacterToType", "<i>"));
        Assert.Equal("s", Call(dialogue, "GetNextCharacterToType", "s<b>"));

        var condition = new DialogueComponent { type = DialogueComponentType.Condition };
        // Passes at the level's patience of 8, so the sub-lines play in their place, before the
        // component that follows the condition.
        condition.conditions.Add(new DialogueCondition { type = DialogueCondition.DialogueConditionType.PatienceAmount, patienceMinimum = 1 });
        foreach (string line in new[] { "first", "second" }) {
            condition.subContent.Add(new DialogueComponent { type = DialogueComponentType.Text, textContent = line });
        }
        var played = new Dialogue { triggerType = DialogueTriggerType.OnAddToBoard };
        played.content.Add(condition);
        played.content.Add(new DialogueComponent { type = DialogueComponentType.Text, textContent = "third" });
        dialogue.StartDialogue(played);
        Talk();
        Run("click OptionsButton", "click Log");
        string log = Show("LogGrid");
        Assert.True(log.IndexOf("first") < log.IndexOf("second") && log.IndexOf("second") < log.IndexOf("third"));
    }

    [Fact]
    public void PlayerDataKeepsOneOfEachAndCountsReputation()
    {
        var data = new PlayerData();
        var fire = new Compound("fire", "Fire", "Fire", ",hot,", "fire", "");
        var water = new Compound("water", "Water", "Water", ",liquid,", "water", "");
        var steam = new Compound("steam", "Steam", "Steam", ",gas,", "water", "");
        data.AddKnownCompound(fire);
        // Compounds are kept one per id, and the first one stays.
        data.AddKnownCompound(new Compound("fire", "Other", "Other", "", "", ""));
        data.AddKnownCombo(new Combo(fire, water, steam));
        // The same ingredients in swapped order count as one combo. Category recipes with swapped
        // sides count as one only when their result is the same, so the mud entry is kept.
        data.AddKnownCombo(new Combo(water, fire, steam));
        data.AddKnownComboAlt(new ComboAlt("[hot]", "water", "steam"));
        data.AddKnownComboAlt(new ComboAlt("water", "[hot]", "steam"));
        data.AddKnownComboAlt(new ComboAlt("water", "[hot]", "mud"));
        Assert.Single(data.knownCompounds);
        Assert.Single(data.knownCombos);
        Assert.Equal(2, data.knownComboAlts.Count);

        // A rating of 0 does not pass a level, and an unknown level does not pass either. Total
        // reputation sums the ratings, 0 + 3 = 3, and spent reputation sums the owned item costs,
        // 2.
        data.AddLevelRating("level1", steam, 0);
        data.AddLevelRating("level2", steam, 3);
        data.ownedItemIdCostPairs.Add(new KeyValuePair<string, int>("hat", 2));
        Assert.False(data.HasPassedLevel("level1"));
        Assert.True(data.HasPassedLevel("level2"));
        Assert.False(data.HasPassedLevel("level3"));
        Assert.Equal(3, data.GetTotalReputation());
        Assert.Equal(2, data.GetSpentReputation());
    }

    [Fact]
    public void MissingEmptyOrDamagedSaveLoadsAsNothing()
    {
        // A missing file, an empty file and bytes that are not a save all load as null, with a log
        // line for each kind of failure.
        Assert.Null(SaveSystem.LoadPlayer());
        File.WriteAllText(SavePath, "");
        Assert.Null(SaveSystem.LoadPlayer());
        File.WriteAllBytes(SavePath, new byte[] { 0, 1, 0, 0, 0, 255 });
        Assert.Null(SaveSystem.LoadPlayer());
        Assert.Contains("log: Save file not found", output.ToString());
        Assert.Contains("log: Failed to Load", output.ToString());
    }

    [Fact]
    public void PacksAndTilesLockByTheirPrerequisites()
    {
        Run("click OpenMenu", "click Riddles", "wait 0.1", "click FirstBook");
        // The second tile stays off until the first is rated. disableLevelPrereqs opens tiles but
        // not packs, so the locked book's tile is still off.
        Assert.Contains("(button off)", Show("LevelTile(Clone)#2"));
        SceneController.instance.disableLevelPrereqs = true;
        Run("click SteamBook");
        Assert.Contains("(button off)", Show("LevelTile(Clone)"));
        Run("click FirstBook");
        Assert.DoesNotContain("(button off)", Show("RiddleHolder"));

        var pack = ScriptableObject.CreateInstance<LevelPackage>();
        // A pack with no prerequisite is open. With one, it needs a rating of at least 1 on that
        // id: 0 keeps it locked.
        Assert.False(pack.IsPackLocked());
        pack.packagePrereqDialogueId = "level1";
        Assert.True(pack.IsPackLocked());
        Data.AddLevelRating("level1", null, 0);
        Assert.True(pack.IsPackLocked());
        Data.AddLevelRating("level1", null, 1);
        Assert.False(pack.IsPackLocked());
    }

    [Fact]
    public void MapWrapsRoundBothWays()
    {
        // The three stores wrap: Left from 0 goes to 2, Right from 2 goes to 0, and a direct index
        // of 7 lands on 1, which is 7 mod 3.
        var map = Object.FindObjectOfType<MapManager>();
        map.TransitionToStore(MapManager.TransitionType.Left);
        Assert.Equal(2, map.currentIndex);
        map.TransitionToStore(MapManager.TransitionType.Right);
        Assert.Equal(0, map.currentIndex);
        map.TransitionToStore(7, false);
        Assert.Equal(1, map.currentIndex);
    }
}
