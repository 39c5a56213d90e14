/*
 * Plays each job end to end as text commands sent to the host (click, drag, doubleclick, slide,
 * wait), then reads the host's printed view of named objects with Show and Has and checks it
 * against the scene, the live PlayerData and the save on disk. Every test inherits Play, so it
 * begins on the map with an empty save folder. StartLevel, Talk, Mix and Present chain the clicks
 * a player would make. Talk sits after most board actions because placing or combining can open
 * dialogue, and further commands wait behind it.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>One test a job of ../shared/JOBS.md, played as a player would.</summary>
public class JobTests : Play
{
    [Fact]
    public void StartLoadsTheSaveTheVolumesAndTheSceneMusic()
    {
        // The save is built by hand and written before the restart, so Restart must load it from
        // the folder that Play put in GAME_DATA_DIR.
        var data = new PlayerData();
        var brick = new Compound("brick", "Fired Brick", "Brick", ",solid,", "earth", "");
        data.AddLevelRating("level1", brick, 2);
        data.AddKnownCompound(brick);
        data.AddKnownCombo(new Combo(brick, brick, brick));
        SaveSystem.SavePlayerData(data);
        // Kept in PlayerPrefs, not in the save; the checks below expect 0.25 on the music
        // controller while the atmosphere stays at 0.5.
        PlayerPrefs.SetFloat("MusicVolume", 0.25f);
        Restart();
        // A second of waiting lets start-up finish, so the map scene is active and its music has
        // begun.
        Run("wait 1");

        Assert.Equal("MapMenu", SceneManager.GetActiveScene().name);
        Assert.Equal(2, Data.GetLevelRating("level1"));
        Assert.Equal("brick", Data.knownCompounds[0].compoundNameId);
        Assert.Equal("brick", Data.knownCombos[0].result.compoundNameId);
        Assert.Contains("BGMController audio(Map, volume 0.25, playing)", Show("SceneController"));
        Assert.Contains("BGAController audio(Town, volume 0.5, playing)", Show("SceneController"));
    }

    [Fact]
    public void MapBrowsesWrapsOpensMenusAndLinks()
    {
        // Seeded straight into the live data without saving; the guild's star count below is read
        // from these two entries.
        Data.AddLevelRating("level1", null, 3);
        Data.ownedItemIdCostPairs.Add(new KeyValuePair<string, int>("hat", 1));
        // Stores wrap in a ring of three (see MapWrapsRoundBothWays): from index 0 the first Left
        // goes to 2, the post office, which shows no grey-out.
        Run("click Left");
        string map = Show("Map");
        Assert.Contains("storeImage [PostOffice]", map);
        Assert.Contains("storeSymbolRight [GuildSymbol]", map);
        Assert.DoesNotContain("GreyOutPanel", map);
        // The second Left reaches 1, the smithy, which is greyed out and whose OpenMenu opens
        // nothing, so CloseMenu does not exist.
        Run("click Left");
        Assert.Contains("storeNamePlate \"Smithy\"", Show("Map"));
        Assert.Contains("GreyOutPanel", Show("Map"));
        Run("click OpenMenu");
        Assert.False(Has("CloseMenu"));

        // Right returns to 2, the post office. Its links are printed as "url:" lines, and the mail
        // subject's spaces appear as %20.
        Run("click Right", "click OpenMenu", "click Website", "click Email");
        Assert.Contains("url: https://example.com/", output.ToString());
        Assert.Contains("url: mailto:", output.ToString());
        Assert.Contains("?subject=Question%20about%20", output.ToString());
        // Closing removes the PostMenu object rather than hiding it, so Has cannot find it.
        Run("click CloseMenu");
        Assert.False(Has("PostMenu"));

        // Right again wraps to 0, the guild. Its 2 stars are the level1 rating of 3 less the hat's
        // cost of 1, as GetTotalReputation minus GetSpentReputation.
        Run("click Right", "click OpenMenu");
        Assert.Contains("numberOfStars \"2\"", Show("GuildMenu"));
        // Leaving for LevelSelect keeps the map index in the static field, and it is 0 because the
        // trace ended at the guild.
        Run("click Riddles", "wait 0.1");
        Assert.Equal("LevelSelect", SceneManager.GetActiveScene().name);
        Assert.Equal(0, SceneController.mapCurrentIndex);
    }

    [Fact]
    public void RiddleBooksOpenCloseAndReopen()
    {
        // The shelf lists the pack's level titles and tints the list with the book's colour.
        Run("click OpenMenu", "click Riddles", "wait 0.1", "click FirstBook");
        string shelf = Show("Riddles");
        Assert.Contains("Title \"The First Brick\"", shelf);
        Assert.Contains("Title \"The Rain Maker\"", shelf);
        Assert.Contains("colour(0.8, 0.3, 0.2, 1)", shelf);
        Assert.Contains("bookSymbol [Leaf]", Show("FirstBook"));

        // Opening a second book replaces the first pack's titles; this pack is still locked, so
        // its tile's button is off.
        Run("click SteamBook");
        shelf = Show("Riddles");
        Assert.DoesNotContain("The First Brick", shelf);
        Assert.Contains("LockedText \"Make rain to open this book.\"", shelf);
        Assert.Contains("(button off)", Show("LevelTile(Clone)"));

        // Clicking the open book again closes it and shows the empty prompt.
        Run("click SteamBook");
        Assert.Contains("EmptyText \"Pick a riddle book\"", Show("Riddles"));

        // Going into a level and back with SaveAndExit reopens the same book, because the open
        // pack id is static and outlives the scene change.
        Run("click FirstBook", "click LevelTile(Clone)", "wait 0.1", "click OptionsButton", "click SaveAndExit", "wait 0.1");
        Assert.Equal("LevelSelect", SceneManager.GetActiveScene().name);
        Assert.Contains("The First Brick", Show("Riddles"));
        Run("click BackToMap", "wait 0.1");
        Assert.Equal("MapMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void NavigationButtonUnlocksOpensAndGoesBack()
    {
        // With no rating yet the workshop button is off, and clicking it opens no canvas.
        Run("click OpenMenu", "click Riddles", "wait 0.1");
        Assert.Contains("ToWorkshop (button off)", Show("ToWorkshop"));
        Run("click ToWorkshop");
        Assert.False(Has("WorkshopCanvas"));

        // A rating of 1 on level1 unlocks it. The scene is reloaded so the button reads the new
        // rating and turns its lock image off.
        Data.AddLevelRating("level1", null, 1);
        Run("click BackToMap", "wait 0.1", "click OpenMenu", "click Riddles", "wait 0.1");
        Assert.Contains("ToWorkshopLocked [image off]", Show("ToWorkshop"));
        Run("click ToWorkshop");
        Assert.Contains("Title \"Free Play\"", Show("WorkshopPanel"));
        Run("click WorkshopBack");
        Assert.False(Has("WorkshopCanvas"));
        // MainMenu in the workshop leaves for the map scene rather than just closing the panel.
        Run("click ToWorkshop", "click MainMenu", "wait 0.1");
        Assert.Equal("MapMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TileStartsItsLevel()
    {
        // The level's three starting compounds are kept in a static list across the scene load,
        // and patience starts full at 8 of 8.
        StartLevel();
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        Assert.Equal(new[] { "fire", "water", "earth" }, SceneController.levelStartingCompounds);
        string starting = Show("StartingElements");
        Assert.Contains("fire [fire]", starting);
        Assert.Contains("earth [earth]", starting);
        Assert.DoesNotContain("  4", starting);
        Assert.Contains("value=8/8", Show("PatienceBar"));
        // The opening dialogue appears only after a wait.
        Run("wait 1");
        Assert.Contains("Welcome to the workshop!", Show("DialogueWindow"));
    }

    [Fact]
    public void DialogueTypesCompletesAdvancesAndPlaysItsComponents()
    {
        // Text types in over time, so just after the start the line is not yet shown.
        StartLevel();
        Assert.DoesNotContain("Welcome to the workshop!", Show("DialogueText"));
        // The first Continue completes the typing at once instead of advancing; the pointer
        // animation and the customer's open front sprite come from this line.
        Run("click Continue");
        Assert.Contains("\"Welcome to the workshop!\"", Show("DialogueText"));
        Assert.Contains("animPointerStartingElements {Visible,IsBobbing}", Show("Dialogue"));
        Assert.Contains("CharacterFront [Grandpa_Front] {open}", Show("Customer"));
        // The second Continue advances: the speaker's plate shows on the right only, the pointer
        // stops, and the music switches to Workshop.
        Run("click Continue", "wait 1");
        Assert.Contains("SpeakerRight \"Grandpa\"", Show("DialogueWindow"));
        Assert.DoesNotContain("NamePlateLeft", Show("DialogueWindow"));
        Assert.DoesNotContain("Visible", Show("Dialogue"));
        Assert.Contains("BGMController audio(Workshop", Show("SceneController"));
        // The last Continue closes the dialogue and brings the patience frame in.
        Run("click Continue");
        Assert.False(Has("Continue"));
        Assert.Contains("Patience {inFrame}", Show("Patience"));

        // The mix plays the Hiss one-shot. The log keeps each line with the speaker in bold and a
        // <br>, in the order spoken.
        Mix("fire", "water");
        Assert.Contains("last one-shot Hiss", Show("SFXController"));
        Run("click OptionsButton", "click Log");
        string log = Show("LogGrid");
        Assert.Contains("<b>Grandpa</b><br>Welcome to the workshop!", log);
        Assert.Contains("Careful with the fire!", log);
        Assert.Contains("Don't spill it.", log);
        Assert.True(log.IndexOf("Don't spill it.") < log.IndexOf("Hot steam!"));
    }

    [Fact]
    public void DialogueThatFiresWhileAnotherRunsWaitsItsTurn()
    {
        // The three mixes take patience from 8 to 5. The fourth combine fires two dialogues, and
        // the brick line is queued until the other one has been continued.
        StartLevel();
        Talk();
        Mix("fire", "water");
        Mix("water", "earth");
        Mix("fire", "earth");
        Run("drag Icon#2 Board", "drag fire Board", "click Combine", "wait 1");
        Assert.Contains("I haven't got all day.", Show("DialogueText"));
        Run("click Continue", "wait 1");
        Assert.Contains("A brick! Show me.", Show("DialogueText"));
        Run("click Continue");
        Assert.False(Has("Continue"));
    }

    [Fact]
    public void BoardCombinesPlainAndCategoryRecipesAndSpendsPatience()
    {
        // Slots are filled one at a time, with Talk after each, since adding to the board can
        // start dialogue.
        StartLevel();
        Talk();
        Run("drag fire Slot1");
        Talk();
        Run("drag water Slot2");
        Talk();
        // canCombine shows only once both slots hold a pair that has a recipe.
        Assert.Contains("Combine (button) {canCombine}", Show("CombinePanel"));
        Run("click Combine");
        Talk();
        // After a combine both slots reset to empty, the recipe and result are learnt, and
        // patience drops by one, from 8 to 7.
        Assert.Contains("Name \"Steam\"", Show("HistoryContent"));
        Assert.Contains("empty [None_Back]\n  empty [None_Back]", Show("Board"));
        Assert.Contains(Data.knownCombos, c => c.result.compoundNameId == "steam");
        Assert.Contains(Data.knownCompounds, c => c.compoundNameId == "steam");
        Assert.Contains("PatienceText \"7\"", Show("Patience"));

        // Fire with earth matches a category recipe, so lava is learnt as a ComboAlt rather than a
        // Combo. Patience is now 6.
        Mix("fire", "earth");
        Assert.Contains("Name \"Lava\"", Show("HistoryContent"));
        Assert.Contains(Data.knownComboAlts, c => c.result == "lava");

        // A pair with no recipe clears canCombine, and clicking Combine anyway leaves patience at
        // 6.
        Run("drag fire Board", "drag Icon#2 Board");
        Assert.DoesNotContain("canCombine", Show("CombinePanel"));
        Run("click Combine");
        Assert.Contains("PatienceText \"6\"", Show("Patience"));
        // Neither of these drops ends up in a slot; both still read empty.
        Run("drag fire#2 Board", "drag steam Board");
        Assert.Equal("empty", Board.comboImage1.name);
        Assert.Equal("empty", Board.comboImage2.name);

        // Each mix costs one: 6 to 4 shows Uneasy, 4 to 2 shows Angry, and 2 to 0 leaves no
        // patience, after which a drop fills no slot.
        Mix("fire", "water");
        Mix("fire", "water");
        Assert.Contains("PatienceFace [Uneasy]", Show("Patience"));
        Mix("fire", "water");
        Mix("fire", "water");
        Assert.Contains("PatienceFace [Angry]", Show("Patience"));
        Mix("fire", "water");
        Mix("fire", "water");
        Assert.Contains("PatienceText \"0\"", Show("Patience"));
        Run("drag fire Board");
        Assert.Equal("empty", Board.comboImage1.name);
    }

    [Fact]
    public void PresentingRatesEndsTheLevelAndShowsItsStars()
    {
        StartLevel();
        Talk();
        Mix("fire", "water");
        // Dropping on the customer only asks first; CancelPresent closes the prompt without
        // presenting.
        Run("drag Icon Customer");
        Assert.Contains("PresentConfirm {open}", Show("PresentConfirm"));
        Run("click CancelPresent");
        Assert.DoesNotContain("{open}", Show("PresentConfirm"));
        // Presenting steam makes it the best presentation and takes patience from 7 after the mix
        // to 5, without ending the level.
        Present("Icon");
        Assert.Contains("BestPresentation [steam]", Show("Patience"));
        Assert.Contains("PatienceText \"5\"", Show("Patience"));
        Assert.DoesNotContain("{open}", Show("RatingScreen"));

        // These mixes take patience from 5 to 3 and make a brick. Presenting it opens the rating
        // screen with three stars and writes rating 3 to the save at once.
        Mix("water", "earth");
        Mix("Icon", "fire");
        Present("Icon");
        string rating = Show("RatingScreen");
        Assert.Contains("RatingScreen {open}", rating);
        Assert.Contains("PresentedItem [brick]", rating);
        Assert.Equal(3, rating.Split("RatingStar [Star]").Length - 1);
        Assert.Equal(3, SaveSystem.LoadPlayer().GetLevelRating("level1"));

        // RatingExit plays closing dialogue first, and only after it is cleared does LevelSelect
        // load, where the rated tile shows its stars and best compound and the next tile is
        // unlocked.
        Run("click RatingExit");
        Talk();
        Run("wait 0.1");
        Assert.Equal("LevelSelect", SceneManager.GetActiveScene().name);
        string tile = Show("LevelTile(Clone)");
        Assert.Equal(3, tile.Split("Star [Star]").Length - 1);
        Assert.Contains("BestCompound [brick]", tile);
        Assert.DoesNotContain("(button off)", Show("LevelTile(Clone)#2"));
    }

    [Fact]
    public void CatalogueShowsCardsDragsThemAndLooksUpRecipes()
    {
        // Mud is known only from the data. Its card is tinted, and dragging it leaves the board
        // without mud.
        Data.AddKnownCompound(new Compound("mud", "Wet Mud", "Mud", ",liquid,solid,", "earth", ""));
        StartLevel();
        Talk();
        Mix("fire", "water");
        Run("click CatalogueButton");
        string cards = Show("CatalogueGrid");
        Assert.Contains("Card(Clone) [water]\n    Name \"Water\"", cards);
        Assert.Contains("Card(Clone) [mud] colour(0.4, 0.4, 0.4, 1)", cards);
        // A compound not yet known still has a card, with no sprite and "???" as its name.
        Assert.Contains("Card(Clone) [no sprite]\n    Name \"???\"", cards);
        Run("drag Card(Clone)#6 Board");
        Assert.DoesNotContain("mud [mud]", Show("Board"));
        // A card that can be dropped goes onto the board and closes the catalogue.
        Run("drag Card(Clone)#2 Board");
        Assert.DoesNotContain("{open}", Show("CatalogueWindow"));
        Assert.Equal("water", Board.comboImage1.name);

        // Double-clicking the product opens its lookup: name, traits, the recipe just used, and a
        // count of its recipes not yet found.
        Run("doubleclick Icon");
        string lookup = Show("Lookup");
        Assert.Contains("Lookup {open}", lookup);
        Assert.Contains("LookupName \"Hot Steam\"", lookup);
        Assert.Contains("Trait(Clone) [hot]", lookup);
        Assert.Contains("Trait(Clone) [gas]", lookup);
        Assert.Contains("Ingredient [fire]\n        Ingredient [water]", lookup);
        Assert.Contains("\"+1 Undiscovered Recipes\"", lookup);
        Run("click LookupExit");
        Assert.DoesNotContain("{open}", Show("Lookup"));
    }

    [Fact]
    public void OptionsSaveExitShowTheLogAndKeepVolumes()
    {
        StartLevel();
        Talk();
        Run("click OptionsButton");
        Assert.Contains("OptionsWindow {open}", Show("OptionsWindow"));
        // Save closes the options and writes to disk at once; the starting compound earth is among
        // the saved known compounds.
        Run("click OptionsExit", "click OptionsButton", "click Save");
        Assert.DoesNotContain("{open}", Show("OptionsWindow"));
        Assert.Contains(SaveSystem.LoadPlayer().knownCompounds, c => c.compoundNameId == "earth");
        Run("click Log");
        Assert.Contains("Welcome to the workshop!", Show("LogWindow"));
        Run("click LogExit");
        Assert.False(Has("LogWindow"));

        // Volumes set here are kept across SaveAndExit and a restart: music comes back at 0.3, and
        // the atmosphere at 0.4, the value of the SFX slider.
        Run("slide SfxSlider 0.4", "slide MusicSlider 0.3");
        Assert.Contains("SFXController audio(no clip, volume 0.4", Show("SceneController"));
        Run("click SaveAndExit", "wait 0.1");
        Assert.Equal("LevelSelect", SceneManager.GetActiveScene().name);
        Restart();
        string audio = Show("SceneController");
        Assert.Contains("BGMController audio(no clip, volume 0.3", audio);
        Assert.Contains("BGAController audio(no clip, volume 0.4", audio);
    }

    [Fact]
    public void ProgressSurvivesARestartAndADamagedSaveStartsAfresh()
    {
        StartLevel();
        Talk();
        // Lava is made and a rating of 2 is added, then both are saved through the options; after
        // the restart they come back from disk.
        Mix("fire", "earth");
        Data.AddLevelRating("level1", null, 2);
        Run("click OptionsButton", "click Save");

        Restart();
        Assert.Equal(2, Data.GetLevelRating("level1"));
        Assert.Contains(Data.knownCompounds, c => c.compoundNameId == "lava");
        Assert.Contains(Data.knownComboAlts, c => c.result == "lava");
        Run("click OpenMenu");
        Assert.Contains("numberOfStars \"2\"", Show("GuildMenu"));

        // Once the save is overwritten with text, the next start falls back to fresh data, logging
        // the failure.
        File.WriteAllText(SavePath, "not a save");
        Restart();
        Assert.Empty(Data.levelRatings);
        Assert.Contains("log: Failed to Load", output.ToString());
    }

    [Fact]
    public void SceneMusicKeepsWhatPlaysUnlessItOverrides()
    {
        // LevelSelect keeps the map's Map music at the default volume of 0.8.
        Run("wait 1", "click OpenMenu", "click Riddles", "wait 0.5");
        Assert.Contains("BGMController audio(Map, volume 0.8, playing)", Show("SceneController"));

        // A new SceneDefaultMusic with overrideMusic set replaces the music within a second, while
        // the atmosphere stays Town, not Forge.
        var music = new GameObject("OverridingMusic").AddComponent<SceneDefaultMusic>();
        music.defaultMusic = "Workshop";
        music.defaultAtmosphere = "Forge";
        music.overrideMusic = true;
        Run("wait 1");
        Assert.Contains("BGMController audio(Workshop, volume 0.8, playing)", Show("SceneController"));
        Assert.Contains("BGAController audio(Town", Show("SceneController"));
    }

    [Fact]
    public void DialogueTriggerButtonStartsItsDialogue()
    {
        StartLevel();
        Talk();
        // The hint button starts its own dialogue outside any board event.
        Run("click HintButton", "wait 1");
        Assert.Contains("DialogueText \"Try mixing two things.\"", Show("DialogueWindow"));
    }
}
