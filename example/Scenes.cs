// The host's scenes, built in code because the engine's scene files are not written: each scene's
// objects, components, inspector settings, ScriptableObject assets and the buttons' persistent
// listeners. The game's own classes do the rest.
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each builder creates its objects as roots or children and fills components' public fields the
/// way inspector values would; the game's scripts then reach what they need through those fields.
/// </summary>
static class Scenes
{
    public static void Register()
    {
        // The keys are the names scenes are loaded by: Host.Start loads "MapMenu" and the guild's
        // Riddles button passes "LevelSelect".
        UnityEngine.SceneManagement.SceneManager.sceneBuilders["MapMenu"] = MapMenu;
        UnityEngine.SceneManagement.SceneManager.sceneBuilders["LevelSelect"] = LevelSelect;
        UnityEngine.SceneManagement.SceneManager.sceneBuilders["GameScene"] = GameScene;
    }

    static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        var obj = new GameObject(name);
        // The parent is set before SetActive, and an object given no parent becomes a root.
        if (parent != null) obj.transform.SetParent(parent.transform);
        obj.SetActive(active);
        return obj;
    }

    static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component => Obj(name, parent, active).AddComponent<T>();

    static Image Img(string name, GameObject parent, string sprite = null)
    {
        var image = Add<Image>(name, parent);
        // A sprite path is loaded through Resources; without one the image keeps a null sprite,
        // which Host shows as no sprite.
        if (sprite != null) image.sprite = Resources.Load<Sprite>(sprite);
        return image;
    }

    static TextMeshProUGUI Text(string name, GameObject parent, string text = "")
    {
        var label = Add<TextMeshProUGUI>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>A button whose persistent listener calls target.method(args).</summary>
    static Button Btn(string name, GameObject parent, Object target, string method, params object[] args) => Wire(Add<Button>(name, parent), target, method, args);

    static Button Wire(Button button, Object target, string method, params object[] args)
    {
        // The listener keeps the target, the method's name and the fixed arguments; Btn makes a
        // new object for it, while Wire attaches to a button that already exists.
        button.onClick.AddPersistentListener(target, method, args);
        return button;
    }

    /// <summary>Each reference field the scene leaves unset gets a new child named after it.</summary>
    static T Fill<T>(T script) where T : Component
    {
        foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)) {
            // Only fields whose type is an engine Component or GameObject are filled: the Assembly
            // test skips the game's own types, and the && binds before the ||.
            if (f.FieldType.Assembly != typeof(Component).Assembly || !typeof(Component).IsAssignableFrom(f.FieldType) && f.FieldType != typeof(GameObject)) continue;
            // A field set before Fill is kept, so scenes assign what they care about first and let
            // Fill supply the rest.
            if ((Object)f.GetValue(script) != null) continue;
            var child = Obj(f.Name, script.gameObject);
            // A GameObject field gets the child itself, a Transform field the child's transform,
            // which every object already has, and any other type a new component of that type on
            // the child.
            f.SetValue(script, f.FieldType == typeof(GameObject) ? child : f.FieldType == typeof(Transform) ? child.transform : (object)child.AddComponent(f.FieldType));
        }
        return script;
    }

    /// <summary>The SceneController with its three audio sources, and the scene's music.</summary>
    static void Core(string music, string atmosphere)
    {
        // The volumes are set after Fill, which adds a child for each of the controller's audio
        // fields left unset.
        var controller = Fill(Add<SceneController>("SceneController"));
        controller.BGMController.volume = 0.8f;
        controller.BGAController.volume = 0.5f;
        // SceneDefaultMusic names its music and atmosphere tracks by string; the map and level
        // select scenes both pass "Map" and "Town".
        var sceneMusic = Add<SceneDefaultMusic>("SceneMusic");
        sceneMusic.defaultMusic = music;
        sceneMusic.defaultAtmosphere = atmosphere;
    }

    static Store Store(string id, string storeName)
    {
        var store = ScriptableObject.CreateInstance<Store>();
        store.storeName = storeName;
        // For id "Guild" the sprites load from "Stores/Guild" and "Stores/GuildSymbol".
        store.storeSprite = Resources.Load<Sprite>("Stores/" + id);
        store.storeSymbol = Resources.Load<Sprite>("Stores/" + id + "Symbol");
        return store;
    }

    static void MapMenu()
    {
        Core("Map", "Town");
        var canvas = Obj("Canvas");
        var map = Add<MapManager>("Map", canvas);
        var guildMenu = Obj("GuildMenu", canvas, false);
        var postMenu = Obj("PostMenu", canvas, false);
        // menus lines up with stores by index, so the Smithy at index 1 has a null menu while the
        // guild and post office each have an inactive panel.
        map.stores = new[] { Store("Guild", "Riddle Guild"), Store("Smithy", "Smithy"), Store("PostOffice", "Post Office") };
        map.menus = new[] { guildMenu, null, postMenu };
        Fill(map);
        // The fixed arguments -1 and 1 are all that tell the two arrow buttons' TransitionToStore
        // calls apart.
        Btn("Left", canvas, map, "TransitionToStore", -1);
        Btn("Right", canvas, map, "TransitionToStore", 1);
        Btn("OpenMenu", canvas, map, "OpenCurrentMenu");

        // The reputation display and the buttons below live under inactive menus, so Host cannot
        // show or find them until a menu object is activated.
        Fill(Add<MapStoreManager>("Reputation", guildMenu));
        Btn("Riddles", guildMenu, map, "NavigateToScene", "LevelSelect");
        // Both menus have a child named CloseMenu; Host's Find takes the first active one in show
        // order, or CloseMenu#2 when both are active.
        Btn("CloseMenu", guildMenu, map, "CloseCurrentMenu");
        Btn("Website", postMenu, map, "OpenWebLink", "https://example.com/");
        Btn("Email", postMenu, map, "SendEmail");
        Btn("CloseMenu", postMenu, map, "CloseCurrentMenu");
    }

    static LevelConfig Level(string id, string prereq, string longName, string shortName, int patience, params string[] compounds)
    {
        // Each level gets a fresh LevelConfig; the trailing params become the ids of the compounds
        // the level starts with.
        var level = ScriptableObject.CreateInstance<LevelConfig>();
        level.levelDialogueId = id;
        level.levelPrereqDialogueId = prereq;
        level.levelNameLong = longName;
        level.levelNameShort = shortName;
        level.levelStartingPatience = patience;
        level.levelStartingCompoundIds = compounds;
        return level;
    }

    static void Book(string name, GameObject parent, string title, string id, string prereq, string unlockText, Color color, string symbol, params LevelConfig[] levels)
    {
        // Each book gets its own LevelPackage asset carrying its levels, its colour and a symbol
        // loaded from "Books/" plus the symbol name.
        var pack = ScriptableObject.CreateInstance<LevelPackage>();
        pack.packageTitle = title;
        pack.packageId = id;
        pack.packagePrereqDialogueId = prereq;
        pack.packageUnlockText = unlockText;
        pack.packColor = color;
        pack.packSymbol = Resources.Load<Sprite>("Books/" + symbol);
        pack.levels = levels;
        var book = Add<RiddleBook>(name, parent);
        book.levelPack = pack;
        book.colorShadeMultiplier = new Color(0.7f, 0.7f, 0.7f);
        // The cast needs the book's transform to be a RectTransform; it is stored in bookRect
        // before Fill, so Fill leaves it alone.
        book.bookRect = (RectTransform)book.transform;
        book.bookRect.sizeDelta = new Vector2(80, 120);
        Fill(book);
        // The book's own button is added after Fill, on the book object itself, and calls
        // OpenRiddleBook with no arguments.
        Wire(book.gameObject.AddComponent<Button>(), book, "OpenRiddleBook");
    }

    /// <summary>A level tile's parts; its button starts locked, as the tile expects.</summary>
    static LevelSelectTile Tile(GameObject obj)
    {
        var tile = obj.AddComponent<LevelSelectTile>();
        tile.levelSelectButton = Wire(obj.AddComponent<Button>(), tile, "OnLevelSelected");
        tile.levelSelectButton.enabled = false;
        tile.titleText = Text("Title", obj);
        // All three star images share the name Star, so Host reaches them as Star, Star#2 and
        // Star#3.
        tile.starImages = new[] { Img("Star", obj), Img("Star", obj), Img("Star", obj) };
        tile.greyOutPanel = Img("Locked", obj);
        tile.compoundWindow = Img("BestWindow", obj);
        // BestCompound sits inside BestWindow, so deactivating the window hides both.
        tile.compoundImage = Img("BestCompound", tile.compoundWindow.gameObject);
        return tile;
    }

    static void LevelSelect()
    {
        Core("Map", "Town");
        // A Canvas component is needed here because the workshop navigation button holds this
        // canvas as its parentCanvas.
        var canvasComponent = Add<Canvas>("Canvas");
        var canvas = canvasComponent.gameObject;
        var riddles = Add<RiddlesDisplayManager>("Riddles", canvas);
        // Tile adds its parts to the prefab object itself, not to a tile in the scene.
        riddles.levelTilePrefab = Engine.Prefab("LevelTile");
        Tile(riddles.levelTilePrefab);
        // Both holders start inactive and the empty text starts active reading "Pick a riddle
        // book", the state before any book is chosen.
        riddles.riddleHolder = Obj("RiddleHolder", riddles.gameObject, false);
        riddles.riddleLockedHolder = Obj("LockedHolder", riddles.gameObject, false);
        riddles.riddleLockedText = Text("LockedText", riddles.riddleLockedHolder);
        riddles.emptyText = Text("EmptyText", riddles.gameObject, "Pick a riddle book").gameObject;
        riddles.ShadeMultiplier = new Color(0.7f, 0.7f, 0.7f);
        Fill(riddles);

        // The prerequisite ids form a chain: level2 names level1, the Steam book names level2 and
        // the workshop button names level1, while level1 and level3 name none.
        var level1 = Level("level1", "", "The First Brick", "Brick", 8, "fire", "water", "earth");
        var level2 = Level("level2", "level1", "The Rain Maker", "Rain", 8, "fire", "water", "earth", "air");
        var level3 = Level("level3", "", "The Steam Bath", "Steam", 5, "water", "air", "fire");
        // An empty prereq and empty unlock text mean the first book has no condition set.
        Book("FirstBook", canvas, "First Riddles", "firsts", "", "", new Color(0.8f, 0.3f, 0.2f), "Leaf", level1, level2);
        Book("SteamBook", canvas, "Steam Riddles", "steam", "level2", "Make rain to open this book.", new Color(0.2f, 0.4f, 0.8f), "Moon", level3);
        Btn("BackToMap", canvas, riddles, "ReturnToMainMenu");

        var manager = Add<LevelSelectManager>("LevelSelectManager", canvas);
        // The workshop canvas is a root created inactive, and its panel is inactive too, so
        // nothing in it shows until both are switched on.
        var workshop = Add<Canvas>("WorkshopCanvas", null, false);
        var panel = Obj("WorkshopPanel", workshop.gameObject, false);
        var nav = Add<LevelSelectNavigationButton>("ToWorkshop", canvas);
        nav.levelDialogueIdPrereq = "level1";
        nav.parentCanvas = canvasComponent;
        nav.parentMenuPanel = canvas;
        nav.toCanvas = workshop;
        nav.toMenuPanel = panel;
        // The button passes the navigation component itself to TransitionToMenu, and starts
        // disabled like the level tiles.
        nav.navigationButton = Wire(nav.gameObject.AddComponent<Button>(), manager, "TransitionToMenu", nav);
        nav.navigationButton.enabled = false;
        nav.greyOutImage = Img("ToWorkshopLocked", nav.gameObject);

        // The free play tile sets its level fields directly, with level3's id but a patience of 6
        // instead of that level's 5, and its own title.
        var freePlay = Tile(Obj("FreePlay", panel));
        freePlay.levelDialogueId = "level3";
        freePlay.levelStartingPatience = 6;
        freePlay.levelStartingCompoundIds = new List<string> { "water", "fire", "air" };
        freePlay.titleText.text = "Free Play";
        // WorkshopBack passes the workshop canvas to leave; MainMenu passes nothing.
        Btn("WorkshopBack", panel, manager, "BackToPreviousMenu", workshop);
        Btn("MainMenu", panel, manager, "BackToMainMenu");
    }

    static void GameScene()
    {
        Core("Workshop", "Forge");
        var canvas = Obj("Canvas");
        // Created in the order their Start must run.
        var dialogue = Add<DialogueManager>("Dialogue", canvas);
        var patienceArea = Add<PatienceAreaManager>("PatienceArea", canvas);
        var options = Add<OptionsManager>("Options", canvas);
        var combo = Add<ComboManager>("Board", canvas);
        var catalogue = Add<CompendiumManager>("Catalogue", canvas);
        var board = combo.gameObject;

        // This is the copy that follows the pointer during a drag; CompoundDragHandler.StartDrag
        // reads its CompoundMB and sets its Image sprite, so it needs both.
        var dragged = Engine.Prefab("Dragged");
        dragged.AddComponent<Image>();
        dragged.AddComponent<CompoundMB>();
        void Draggable(GameObject obj, Transform scrollRect)
        {
            // CompoundMB goes on the dragged object itself because StartDrag reads
            // GetComponent<CompoundMB>().compoundNameId there.
            obj.AddComponent<CompoundMB>();
            var drag = obj.AddComponent<CompoundDragHandler>();
            // A null scroll rect skips the velocity check in Update, so only the hold time gates
            // the drag; holdTime 0.3 is under the one second Host.Drag waits.
            drag.parentScrollRect = scrollRect;
            // Drag copies are parented to the canvas, so the localPosition OnDrag sets is relative
            // to the canvas.
            drag.dragObjectParent = canvas.transform;
            drag.holdTime = 0.3f;
            drag.maxScrollVelocityInDrag = 50f;
            drag.compoundPrefab = dragged;
        }

        // Board
        combo.compoundsJsonFileName = "compounds";
        combo.combosJsonFileName = "combos";
        combo.comboHoldTime = 0.3f;
        combo.comboMaxScrollVelocity = 50f;
        combo.baseElePanel = Obj("StartingElements", board);
        // Four starting bubbles named 1 to 4, each tagged EleBubble, draggable with no scroll
        // check and carrying a DoubleClickLookup.
        for (int i = 1; i <= 4; i++) {
            var bubble = Img(i.ToString(), combo.baseElePanel).gameObject;
            bubble.tag = "EleBubble";
            Draggable(bubble, null);
            bubble.AddComponent<DoubleClickLookup>();
        }
        // Both slots begin on the same placeholder sprite; StartDrag compares the dragged object
        // with comboImage1 and comboImage2, so a drag from a slot removes it by the name Slot1 or
        // Slot2.
        combo.comboImage1 = Img("Slot1", board, "Characters/None_Back");
        combo.comboImage2 = Img("Slot2", board, "Characters/None_Back");
        Draggable(combo.comboImage1.gameObject, null);
        Draggable(combo.comboImage2.gameObject, null);
        combo.combinePanelGlowAnimator = Add<Animator>("CombinePanel", board);
        // The Combine button lives under CombinePanel and carries its own Animator beside the
        // panel's glow Animator.
        combo.combineButton = Add<Button>("Combine", combo.combinePanelGlowAnimator.gameObject);
        combo.combineAnimator = combo.combineButton.gameObject.AddComponent<Animator>();
        var history = Add<ScrollRect>("History", board);
        // comboScrollRect holds the History transform, and each box icon's drag handler gets the
        // same transform, so a drag from the history waits until scrolling slows below 50.
        combo.comboScrollRect = history.transform;
        combo.comboScrollWindow = Obj("HistoryContent", history.gameObject);
        // Each history box prefab has a draggable, double-clickable Icon and a Name text.
        combo.comboBoxPrefab = Engine.Prefab("Box");
        var boxIcon = Img("Icon", combo.comboBoxPrefab).gameObject;
        Draggable(boxIcon, history.transform);
        boxIcon.AddComponent<DoubleClickLookup>();
        Text("Name", combo.comboBoxPrefab);

        combo.PresentConfirmAnimator = Add<Animator>("PresentConfirm", canvas);
        combo.PresentConfirmImage = Img("PresentImage", combo.PresentConfirmAnimator.gameObject);
        // Confirm and cancel sit inside the PresentConfirm panel next to the image being
        // presented.
        combo.PresentConfirmButton = Add<Button>("ConfirmPresent", combo.PresentConfirmAnimator.gameObject);
        combo.PresentCancelButton = Add<Button>("CancelPresent", combo.PresentConfirmAnimator.gameObject);

        combo.ratingScreen = Add<Animator>("RatingScreen", canvas).gameObject;
        combo.presentedItem = Img("PresentedItem", combo.ratingScreen);
        Text("PresentedName", combo.presentedItem.gameObject);
        // The three rating stars share one name, reached in Host as RatingStar, RatingStar#2 and
        // RatingStar#3.
        combo.starImages = new[] { Img("RatingStar", combo.ratingScreen), Img("RatingStar", combo.ratingScreen), Img("RatingStar", combo.ratingScreen) };
        combo.ratingExitButton = Add<Button>("RatingExit", combo.ratingScreen);

        var patience = Add<Animator>("Patience", canvas);
        combo.patienceSlider = Add<Slider>("PatienceBar", patience.gameObject);
        // The face starts on the Happy sprite, which is also the high-patience face loaded below.
        combo.patienceImage = Img("PatienceFace", patience.gameObject, "Faces/Happy");
        combo.patienceText = Text("PatienceText", patience.gameObject);
        combo.patienceFaceHigh = Resources.Load<Sprite>("Faces/Happy");
        combo.patienceFaceMid = Resources.Load<Sprite>("Faces/Uneasy");
        combo.patienceFaceLow = Resources.Load<Sprite>("Faces/Angry");
        // PatienceAreaManager works on the same Patience object, which also holds its best-result
        // stars and image.
        patienceArea.patienceContainer = patience.gameObject;
        patienceArea.stars = new[] { Img("BestStar", patience.gameObject), Img("BestStar", patience.gameObject), Img("BestStar", patience.gameObject) };
        patienceArea.bestPresentationImage = Img("BestPresentation", patience.gameObject);

        // The customer's portrait is where compounds are presented.
        var customer = Obj("Customer", canvas);
        // OnPointerUp compares the drop target's own tag with PresentArea, so a drop presents only
        // when its raycast target is this object.
        customer.tag = "PresentArea";

        // Dialogue
        dialogue.dialogueWindow = Add<Animator>("DialogueWindow", canvas).gameObject;
        // This is the Animator added with the window, fetched back as a component.
        dialogue.animDialogueWindow = dialogue.dialogueWindow.GetComponent<Animator>();
        dialogue.nameTextLeft = Text("SpeakerLeft", Obj("NamePlateLeft", dialogue.dialogueWindow));
        // The right name plate starts inactive, so only the left speaker name shows at first.
        dialogue.nameTextRight = Text("SpeakerRight", Obj("NamePlateRight", dialogue.dialogueWindow, false));
        dialogue.dialogueText = Text("DialogueText", dialogue.dialogueWindow);
        dialogue.dialogueContinueButton = Add<Button>("Continue", dialogue.dialogueWindow, false);
        dialogue.characterImageBack = Img("CharacterBack", customer, "Characters/None_Back");
        dialogue.characterImageFront = Img("CharacterFront", customer, "Characters/None_Back");
        dialogue.characterImageBack.gameObject.AddComponent<Animator>();
        dialogue.characterImageFront.gameObject.AddComponent<Animator>();
        dialogue.dialogueScreenBlocker = Img("ScreenBlocker", canvas);
        dialogue.dialogueScreenBlocker.raycastTarget = false;
        dialogue.animPanelAnimator = Add<Animator>("BlackPanel", canvas);
        dialogue.animPanelTitleText = Text("PanelTitle", dialogue.animPanelAnimator.gameObject);
        dialogue.animPanelSubText = Text("PanelSubtitle", dialogue.animPanelAnimator.gameObject);
        dialogue.animPatienceBar = patience;
        dialogue.animPresentationAnimator = Add<Animator>("PresentationWindow", canvas);
        dialogue.animPresentationImage = Img("PresentationImage", dialogue.animPresentationAnimator.gameObject);
        // LogWindow is created here, inactive, and is shared with the options' log button below.
        var logWindow = Obj("LogWindow", canvas, false);
        dialogue.LogGrid = Obj("LogGrid", logWindow);
        dialogue.LogEntryPrefab = Engine.Prefab("LogEntry");
        dialogue.LogEntryPrefab.AddComponent<TextMeshProUGUI>();
        // Fill runs last, so every field set above survives and only the remaining ones get
        // children.
        Fill(dialogue);

        // Catalogue
        catalogue.compendiumButton = Add<Button>("CatalogueButton", canvas);
        catalogue.compendiumWindow = Add<ScrollRect>("CatalogueWindow", canvas);
        // Vertical scrolling is off for both the catalogue and the lookup window.
        catalogue.compendiumWindow.vertical = false;
        catalogue.compendiumWindowAnimator = catalogue.compendiumWindow.gameObject.AddComponent<Animator>();
        catalogue.compendiumGrid = Obj("CatalogueGrid", catalogue.compendiumWindow.gameObject).transform;
        catalogue.compendiumExitButton = Add<Button>("CatalogueExit", catalogue.compendiumWindow.gameObject);
        // Catalogue cards carry an Image and a CompoundDragHandler because
        // CompendiumCompoundManager's SetUndiscovered and SetUnknown reach both through
        // GetComponent; the name text starts as ???.
        catalogue.compendiumCompPrefab = Engine.Prefab("Card");
        catalogue.compendiumCompPrefab.AddComponent<Image>();
        Draggable(catalogue.compendiumCompPrefab, null);
        catalogue.compendiumCompPrefab.AddComponent<CompendiumCompoundManager>();
        catalogue.compendiumCompPrefab.AddComponent<DoubleClickLookup>();
        Text("Name", catalogue.compendiumCompPrefab, "???");
        // The catalogue drags with the same copy prefab as the board.
        catalogue.compendiumDragPrefab = dragged;
        catalogue.lookupWindow = Add<ScrollRect>("Lookup", canvas);
        catalogue.lookupWindow.vertical = false;
        var lookup = catalogue.lookupWindow.gameObject;
        catalogue.lookupWindowAnimator = lookup.AddComponent<Animator>();
        catalogue.lookupItemImage = Img("LookupImage", lookup);
        catalogue.lookupItemName = Text("LookupName", lookup);
        catalogue.lookupTraitGrid = Obj("TraitGrid", lookup).transform;
        catalogue.lookupRecipeGrid = Obj("RecipeGrid", lookup).transform;
        catalogue.lookupExitButton = Btn("LookupExit", lookup, catalogue, "CloseCompendiumLookup");
        // The recipe prefab's two Ingredient images are the ones UpdateRecipe fills.
        var recipe = Engine.Prefab("Recipe").AddComponent<CompendiumLookupRecipeManager>();
        recipe.comp1Image = Img("Ingredient", recipe.gameObject);
        recipe.comp2Image = Img("Ingredient", recipe.gameObject);
        catalogue.lookupRecipePrefab = recipe.gameObject;
        catalogue.lookupTraitPrefab = Engine.Prefab("Trait");
        catalogue.lookupTraitPrefab.AddComponent<Image>();
        catalogue.lookupTraitPrefab.AddComponent<CompendiumLookupTraitManager>();
        catalogue.lookupRowPrefab = Engine.Prefab("Row");
        catalogue.lookupRecipesRemainingRowPrefab = Engine.Prefab("Remaining");
        Text("RemainingText", catalogue.lookupRecipesRemainingRowPrefab);
        // This is the text inside the Remaining prefab object, found with GetComponentInChildren
        // after its text child is added.
        catalogue.lookupRecipesRemaining = catalogue.lookupRecipesRemainingRowPrefab.GetComponentInChildren<TextMeshProUGUI>();

        // Options
        options.optionsButton = Add<Button>("OptionsButton", canvas);
        options.optionsWindowAnimator = Add<Animator>("OptionsWindow", canvas);
        var optionsWindow = options.optionsWindowAnimator.gameObject;
        options.exitButton = Add<Button>("OptionsExit", optionsWindow);
        options.saveButton = Add<Button>("Save", optionsWindow);
        options.saveAndExitButton = Add<Button>("SaveAndExit", optionsWindow);
        options.logButton = Add<Button>("Log", optionsWindow);
        options.logWindow = logWindow;
        options.logExitButton = Add<Button>("LogExit", logWindow);
        options.SfxSlider = Add<Slider>("SfxSlider", optionsWindow);
        // The sliders' listeners store no fixed arguments, unlike the buttons above.
        options.SfxSlider.onValueChanged.AddPersistentListener(options, "UpdateSfxVolume");
        options.MusicSlider = Add<Slider>("MusicSlider", optionsWindow);
        options.MusicSlider.onValueChanged.AddPersistentListener(options, "UpdateMusicVolume");

        // A hint button that plays its own dialogue
        var hint = Add<DialogueTrigger>("HintButton", canvas);
        var hintLine = new DialogueComponent { type = DialogueComponentType.Text, speakerName = "Grandpa", textContent = "Try mixing two things." };
        // The hint is a DialogueTrigger with one text line and trigger type OnAddToBoard; its
        // button calls TriggerDialogue directly.
        hint.dialogue = new Dialogue { triggerType = DialogueTriggerType.OnAddToBoard };
        hint.dialogue.content.Add(hintLine);
        Wire(hint.gameObject.AddComponent<Button>(), hint, "TriggerDialogue");
    }
}
