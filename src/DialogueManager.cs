/*
 * Runs the in-game dialogue system: it loads a level's dialogues, picks one when a ComboManager
 * event fires, and plays it out component by component through the dialogue window. InitDialogues
 * sorts the loaded dialogues into one bucket per trigger type, and each On* handler searches its
 * bucket for the first match whose prereqs pass. StartDialogue copies a dialogue's components into
 * a linked list. DisplayNextComponent, driven by the continue button, consumes that list and types
 * text, swaps character art, plays animations, sounds or music, or expands condition blocks.
 * EndDialogue applies trigger-specific effects and then starts the next queued dialogue, so only
 * one plays at a time.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DialogueManager : MonoBehaviour {
    public TextMeshProUGUI nameTextLeft, nameTextRight, dialogueText;
    public Button dialogueContinueButton;
    public Image characterImageBack, characterImageFront;

    public GameObject dialogueWindow;
    public Image dialogueScreenBlocker;

    // Dialogue current stuff
    private bool isDialogueRunning;
    /// <summary>
    /// The dialogue now playing; EndDialogue reads its trigger type and ratingResult after the last
    /// component has been shown.
    /// </summary>
    private Dialogue currentDialogue;
    /// <summary>
    /// The compound id from the latest compound trigger; EndDialogue passes it to SetBestCompound
    /// when a presentation dialogue closes.
    /// </summary>
    private string currentCompoundTrigger;
    /// <summary>
    /// The components still to be shown from the running dialogue, with the next one at the front;
    /// condition blocks push their sub-content onto the front.
    /// </summary>
    private LinkedList<DialogueComponent> dialogueComponentLinkedList;

    // Storage stuff
    private Dialogue onSceneStartDialogue;
    /// <summary>
    /// Each trigger bucket keeps the load order from the resource, which matters because every
    /// lookup takes the first match with List.Find.
    /// </summary>
    private List<Dialogue> onCompoundCreateDialogues;
    private List<Dialogue> onPresentationDialogues;
    private List<Dialogue> onRatingEndDialogues;
    private List<Dialogue> onPatienceChangeDialogues;
    private List<Dialogue> onAddToBoardDialogues;
    /// <summary>
    /// Dialogues triggered while another is running wait here in FIFO order until EndDialogue
    /// starts them.
    /// </summary>
    private Queue<Dialogue> queuedDialogues;

    // Other
    private SceneController sceneController;
    public Animator animPanelAnimator;
    public TextMeshProUGUI animPanelTitleText, animPanelSubText;
    public Animator animPointerInventory, animPointerOptions, animPointerStartingElements,
                    animPointerCraftingBoard, animPointerPatienceBar, animPointerCompendiumIcon, animDialogueWindow, animPatienceBar;
    public Animator animPresentationAnimator;
    public Image animPresentationImage;
    public GameObject LogGrid, LogEntryPrefab;

    /// <summary>
    /// The ComboManager events are static, so the handlers are removed in OnDisable; otherwise a
    /// disabled or destroyed manager would still receive calls.
    /// </summary>
    private void OnEnable() {
        ComboManager.onCompoundCreate += OnCompoundCreate;
        ComboManager.onPresentation += OnPresentation;
        ComboManager.onPatienceChange += OnPatienceChange;
        ComboManager.onRatingEnd += OnRatingEnd;
        ComboManager.onAddToBoard += OnAddToBoard;
    }

    private void OnDisable() {
        ComboManager.onCompoundCreate -= OnCompoundCreate;
        ComboManager.onPresentation -= OnPresentation;
        ComboManager.onPatienceChange -= OnPatienceChange;
        ComboManager.onRatingEnd -= OnRatingEnd;
        ComboManager.onAddToBoard -= OnAddToBoard;
    }

    /// <summary>
    /// The trigger lists are created here, so InitDialogues and every trigger handler depend on
    /// Start having run first.
    /// </summary>
    void Start() {
        sceneController = FindObjectOfType<SceneController>();
        isDialogueRunning = false;

        dialogueComponentLinkedList = new LinkedList<DialogueComponent>();
        onCompoundCreateDialogues = new List<Dialogue>();
        onPresentationDialogues = new List<Dialogue>();
        onRatingEndDialogues = new List<Dialogue>();
        onPatienceChangeDialogues = new List<Dialogue>();
        onAddToBoardDialogues = new List<Dialogue>();
        queuedDialogues = new Queue<Dialogue>();

        dialogueContinueButton.onClick.AddListener(DisplayNextComponent);
    }

    
    private void Update() {
    }
    
    // Initialization
    public void InitDialogues() {
        // Every loaded dialogue goes into the bucket for its trigger type; if several are
        // OnSceneStart, the last one loaded wins.
        foreach (Dialogue dialogue in Dialogue.LoadDialoguesFromJsonResource(SceneController.levelDialoguesResourceName)) {
            if (dialogue.triggerType == DialogueTriggerType.OnSceneStart) {
                onSceneStartDialogue = dialogue;
            }
            else if (dialogue.triggerType == DialogueTriggerType.OnCompoundCreate) {
                onCompoundCreateDialogues.Add(dialogue);
            }
            else if (dialogue.triggerType == DialogueTriggerType.OnPresentation) {
                onPresentationDialogues.Add(dialogue);
            }
            else if (dialogue.triggerType == DialogueTriggerType.OnRatingEnd) {
                onRatingEndDialogues.Add(dialogue);
            }
            else if (dialogue.triggerType == DialogueTriggerType.OnPatienceChange) {
                onPatienceChangeDialogues.Add(dialogue);
            }
            else if (dialogue.triggerType == DialogueTriggerType.OnAddToBoard) {
                onAddToBoardDialogues.Add(dialogue);
            }
        }
    }

    // Triggers
    public void OnCompoundCreate(string compoundId) {
        // Lookup order: exact compound id, then a "[trait]" match on the compound's category
        // traits, then the first dialogue with no compound triggers at all; each must meet its prereqs.
        Dialogue triggerDialogue = onCompoundCreateDialogues.Find(d => d.compoundTriggers.Contains(compoundId) && CheckDialoguePrereqs(d));
        if (triggerDialogue == null) {
            triggerDialogue = FindAltTriggerInDialogue(compoundId, DialogueTriggerType.OnCompoundCreate);
        }
        currentCompoundTrigger = compoundId;
        if (triggerDialogue == null) {
            // A dialogue with an empty compoundTriggers list acts as a catch-all for any compound.
            triggerDialogue = onCompoundCreateDialogues.Find(d => d.compoundTriggers.Count == 0 && CheckDialoguePrereqs(d));  // first all-triggered dialogue in list
        }
        if (triggerDialogue != null) {
            StartDialogue(triggerDialogue);
            // The chosen dialogue is removed from its bucket, so each compound-create dialogue
            // plays at most once per level load.
            onCompoundCreateDialogues.Remove(triggerDialogue);
        }        
    }

    /// <summary>
    /// Follows the same lookup order as OnCompoundCreate, then falls back to the default
    /// presentation dialogue. Nothing is removed from the bucket, so a presentation dialogue can
    /// play again on later presentations.
    /// </summary>
    public void OnPresentation(string compoundId) {
        Dialogue triggerDialogue = onPresentationDialogues.Find(d => d.compoundTriggers.Contains(compoundId) && CheckDialoguePrereqs(d));
        if (triggerDialogue == null) {
            triggerDialogue = FindAltTriggerInDialogue(compoundId, DialogueTriggerType.OnPresentation);
        }
        currentCompoundTrigger = compoundId;
        if (triggerDialogue == null) {
            triggerDialogue = onPresentationDialogues.Find(d => d.compoundTriggers.Count == 0 && CheckDialoguePrereqs(d));  // first all-triggered dialogue in list
        }
        if (triggerDialogue == null) {
            triggerDialogue = Dialogue.GetDefaultPresentationDialogue();
            // The compound id is added to the default dialogue's triggers before it starts.
            triggerDialogue.compoundTriggers.Add(compoundId);
        }
        if (triggerDialogue != null) {
            StartDialogue(triggerDialogue);
        }
    }

    public void OnRatingEnd(string starRating) {
        // Matches the rating string against each dialogue's ratingTriggers and falls back to the
        // default rating dialogue. Ending this dialogue calls EndLevel.
        Dialogue triggerDialogue = onRatingEndDialogues.Find(d => d.ratingTriggers.Exists(r => r == starRating) && CheckDialoguePrereqs(d));
        if (triggerDialogue == null) {
            triggerDialogue = Dialogue.GetDefaultRatingDialogue();
        }
        if (triggerDialogue != null) {
            StartDialogue(triggerDialogue);
        }
    }

    public void OnPatienceChange(int currentPatience) {
        // Takes the first dialogue whose threshold is at or above the current patience. For
        // example, with patience now 4, a dialogue with patienceTrigger 5 fires and one with 3
        // does not. It is then removed, so it fires only once.
        Dialogue triggerDialogue = onPatienceChangeDialogues.Find(d => currentPatience <= d.patienceTrigger && CheckDialoguePrereqs(d));
        if (triggerDialogue != null) {
            StartDialogue(triggerDialogue);
            onPatienceChangeDialogues.Remove(triggerDialogue);
        }
    }

    /// <summary>
    /// Follows the same three-step lookup as OnCompoundCreate and also removes the dialogue it
    /// plays.
    /// </summary>
    public void OnAddToBoard(string compoundId) {    
        Dialogue triggerDialogue = onAddToBoardDialogues.Find(d => d.compoundTriggers.Contains(compoundId) && CheckDialoguePrereqs(d));
        if (triggerDialogue == null) {
            triggerDialogue = FindAltTriggerInDialogue(compoundId, DialogueTriggerType.OnAddToBoard);
        }
        currentCompoundTrigger = compoundId;
        if (triggerDialogue == null) {
            triggerDialogue = onAddToBoardDialogues.Find(d => d.compoundTriggers.Count == 0 && CheckDialoguePrereqs(d));  // first all-triggered dialogue in list
        }
        if (triggerDialogue != null) {
            StartDialogue(triggerDialogue);
            onAddToBoardDialogues.Remove(triggerDialogue);
        }
    }

    public void StartSceneDialogue() {
        // The scene-start dialogue hides the patience area while it runs; EndDialogue shows it
        // again when that dialogue closes.
        SceneController.instance.FadeAndLoadBGM("", 1f);
        SceneController.instance.FadeAndLoadBGA("", 1f);
        StartDialogue(onSceneStartDialogue);
        FindObjectOfType<PatienceAreaManager>().SetPatienceAreaVisible(false);
    }

    public void StartDialogue(Dialogue dialogue) {
        // The continue button is switched on even when the dialogue is only being queued.
        dialogueContinueButton.gameObject.SetActive(true);
        // A dialogue that arrives while another runs waits its turn; EndDialogue starts it.
        if (isDialogueRunning) {
            queuedDialogues.Enqueue(dialogue);
            return;
        }
        isDialogueRunning = true;
        Animator dialogueAnimator = dialogueWindow.GetComponent<Animator>();
        // Making the blocker a raycast target stops clicks from reaching the UI behind the
        // dialogue window.
        dialogueScreenBlocker.raycastTarget = true;
        dialogueAnimator.SetBool("open", true);

        dialogueComponentLinkedList.Clear();
        currentDialogue = dialogue;

        // The components are copied into the linked list, so consuming the list does not shrink
        // dialogue.content.
        foreach (DialogueComponent component in dialogue.content) {
            dialogueComponentLinkedList.AddLast(component);
        }
        DisplayNextComponent();
    }   

    private void EndDialogue() {
        dialogueContinueButton.gameObject.SetActive(false);
        dialogueWindow.GetComponent<Animator>().SetBool("open", false);
        dialogueScreenBlocker.raycastTarget = false;
        isDialogueRunning = false;
        
        // For a presentation dialogue, patience drops by 3 minus its ratingResult. For example, a
        // ratingResult of 1 costs 2 patience and a result of 3 costs none.
        if (currentDialogue.triggerType == DialogueTriggerType.OnSceneStart) {
            FindObjectOfType<PatienceAreaManager>().SetPatienceAreaVisible(true);
        }
        else if (currentDialogue.triggerType == DialogueTriggerType.OnPresentation) {
            FindObjectOfType<ComboManager>().SetBestCompound(currentCompoundTrigger, currentDialogue.ratingResult);
            FindObjectOfType<ComboManager>().LosePatience(3 - currentDialogue.ratingResult);
        }
        else if (currentDialogue.triggerType == DialogueTriggerType.OnRatingEnd) {
            FindObjectOfType<ComboManager>().EndLevel();
        }
        // Queued dialogues are started one at a time, each after the previous one ends.
        if (!isDialogueRunning && queuedDialogues.Count > 0) {
            StartDialogue(queuedDialogues.Dequeue());
        }
    }

    /// <summary>
    /// Handles each continue click. While text is still typing, the first click only completes the
    /// sentence; a later click moves on. Non-text components advance on their own by recursion
    /// unless requirePlayerInput is set. Text components always wait for a click. When the list is
    /// empty, the dialogue ends.
    /// </summary>
    public void DisplayNextComponent() {
        if (typingCoroutine != null) {
            StopCoroutine(typingCoroutine);
            typingCoroutine = null;
            // typingCoroutineText holds the full sentence, which is shown at once in place of the
            // partly typed text.
            dialogueText.text = typingCoroutineText;
            return;
        }
        if (dialogueComponentLinkedList.Count == 0) {
            EndDialogue();
            return;
        }
        DialogueComponent nextComponent = dialogueComponentLinkedList.First.Value;
        dialogueComponentLinkedList.RemoveFirst();

        // Every component is passed to the log before it is handled, and AddToLog itself skips the
        // ones that are not text.
        AddToLog(nextComponent);

        if (nextComponent.type == DialogueComponentType.Text) {
            if (nextComponent.namePlateAlign == "Right") {
                nameTextLeft.transform.parent.gameObject.SetActive(false);
                nameTextRight.text = nextComponent.speakerName;
                nameTextRight.transform.parent.gameObject.SetActive(true);
            }
            else {
                nameTextRight.transform.parent.gameObject.SetActive(false);
                nameTextLeft.text = nextComponent.speakerName;
                nameTextLeft.transform.parent.gameObject.SetActive(true);
            }
            if (typingCoroutine != null) {
                StopCoroutine(typingCoroutine);
            }
            typingCoroutine = StartCoroutine(TypeSentence(nextComponent.textContent));
        }

        else if (nextComponent.type == DialogueComponentType.CharacterChange) {
            if (animCoroutine != null) {
                StopCoroutine(animCoroutine);
            }
            // Stopping the previous transition first means a quick second character change
            // replaces the first one instead of both running together.
            animCoroutine = StartCoroutine(TransitionCharacter("Characters/" + nextComponent.characterName));
            Debug.Log("Changing character to " + nextComponent.characterName + " with requirePlayerInput = " + nextComponent.requirePlayerInput);
            if (!nextComponent.requirePlayerInput) {
                DisplayNextComponent();
            }
        }
        else if (nextComponent.type == DialogueComponentType.Animation) {
            HandleAnimation(nextComponent);
            if (!nextComponent.requirePlayerInput) {
                DisplayNextComponent();
            }
        }
        else if (nextComponent.type == DialogueComponentType.SFX) {
            SceneController.instance.PlaySoundEffect("SFX/" + nextComponent.soundEffect);
            if (!nextComponent.requirePlayerInput) {
                DisplayNextComponent();
            }
        }
        else if (nextComponent.type == DialogueComponentType.MusicChange) {
            SceneController.instance.FadeAndLoadBGM(nextComponent.songName);
            if (!nextComponent.requirePlayerInput) {
                DisplayNextComponent();
            }
        }
        else if (nextComponent.type == DialogueComponentType.Condition) {
            // A condition component shows nothing itself. When its conditions pass, its
            // sub-content runs next; otherwise it is skipped.
            if (DoesPassConditions(nextComponent)) {
                // Inserting in reverse at the front keeps the original order. For example,
                // subContent [A,B] before remaining [C] gives [B,C] and then [A,B,C].
                for (int i = nextComponent.subContent.Count - 1; i >= 0; i--) {
                    dialogueComponentLinkedList.AddFirst(nextComponent.subContent[i]);
                }
            }
            DisplayNextComponent();
        }
        else {
            Debug.Log("Given dialogueComponent without type, this is INVALID!");
            DisplayNextComponent();
        }
    }

    /// <summary>
    /// All conditions must pass, so an empty list passes. PassesLevels sums the stored ratings of
    /// the comma-separated level ids and checks the total against an inclusive range. For example,
    /// ratings 2 and 3 give 5, which passes when ratingMinimum ≤ 5 ≤ ratingMaximum.
    /// PresentedCompoundIds requires every listed id to have been presented already.
    /// </summary>
    bool DoesPassConditions(DialogueComponent dc) {
        foreach (DialogueCondition cond in dc.conditions)
        {
            if (cond.type == DialogueCondition.DialogueConditionType.PassesLevels) {
                string[] levelIds = cond.levelIds.Split(',');
                int star_count = 0;
                foreach (string id in levelIds) {
                    star_count += SceneController.instance.playerData.GetLevelRating(id);
                }
                if (star_count < cond.ratingMinimum || star_count > cond.ratingMaximum) {
                    return false;
                }
            }
            else if (cond.type == DialogueCondition.DialogueConditionType.PresentedCompoundIds) {
                string[] compoundIds = cond.presentedCompoundIds.Split(',');
                foreach (string compoundId in compoundIds) {
                    if (!ComboManager.instance.presentedCompounds.Exists(c => c.compoundNameId == compoundId)) {
                        return false;
                    }
                }
            }
            else if (cond.type == DialogueCondition.DialogueConditionType.PatienceAmount) {
                int currentPatience = ComboManager.instance.currentPatience;
                if (currentPatience < cond.patienceMinimum || currentPatience > cond.patienceMaximum) {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Non-null only while a sentence is still typing; DisplayNextComponent reads it to decide
    /// whether a click completes the sentence or advances.
    /// </summary>
    Coroutine typingCoroutine;
    string typingCoroutineText;
    /// <summary>
    /// Appends one chunk per frame and clears typingCoroutine when done, so the next click moves to
    /// the next component.
    /// </summary>
    IEnumerator TypeSentence(string sentence) {
        typingCoroutineText = sentence;
        dialogueText.text = "";
        string subSentence = sentence;
        string charToType = "";
        while ((charToType = GetNextCharacterToType(subSentence)) != "") {
            dialogueText.text += charToType;
            subSentence = subSentence.Substring(charToType.Length);

            yield return null;
        }
        typingCoroutine = null;
    }
    /// <summary>
    /// A chunk starting with "&lt;" runs through the first "&gt;" plus one more character, so that
    /// tagged span appears in a single frame. For example, "&lt;x&gt;abc" yields "&lt;x&gt;a", then
    /// "b", then "c".
    /// </summary>
    string GetNextCharacterToType(string text) {    // despite text looking like html, this is just gimmick-ry for "speeding" through a portion of text
        if (text == "") {
            return "";
        }
        if (text.Substring(0, 1) == "<" && text.Contains(">")) {
            return text.Substring(0, Mathf.Min(text.IndexOf(">") + 2, text.Length));
        }
        return text.Substring(0, 1);
    }

    Coroutine animCoroutine;
    /// <summary>
    /// Closes both character layers, waits 0.25 s for the close animation only if a non-"None"
    /// sprite was showing, and then swaps both sprites. The layers reopen only when the new
    /// resource name does not contain "None".
    /// </summary>
    IEnumerator TransitionCharacter(string characterResourceName) {
        characterImageBack.GetComponent<Animator>().SetBool("open", false);
        characterImageFront.GetComponent<Animator>().SetBool("open", false);
        if (!characterImageBack.sprite.name.Contains("None")) {
            yield return new WaitForSeconds(0.25f);
        }
        characterImageBack.sprite = CoreHelpers.LoadSpriteOrPlaceholder(characterResourceName + "_Back");
        characterImageFront.sprite = CoreHelpers.LoadSpriteOrPlaceholder(characterResourceName + "_Front");
        if (!characterResourceName.Contains("None")) {
            characterImageBack.GetComponent<Animator>().SetBool("open", true);
            characterImageFront.GetComponent<Animator>().SetBool("open", true);
        }
    }

    // Animation stuff
    public void HandleAnimation(DialogueComponent dc) {
        if (dc.type != DialogueComponentType.Animation) {
            return;
        }
        if (dc.animationName == "BlackPanelDisplay") {
            animPanelTitleText.text = dc.speakerName;
            animPanelSubText.text = dc.textContent;
            animPanelAnimator.SetTrigger("BlackPanelDisplay");
        }
        else if (dc.animationName == "PointToOptionsMenu") {
            animPointerOptions.SetBool("Visible", true);
            animPointerOptions.SetBool("IsBobbing", true);
        }
        else if (dc.animationName == "PointToStartingElements") {
            animPointerStartingElements.SetBool("Visible", true);
            animPointerStartingElements.SetBool("IsBobbing", true);
        }
        else if (dc.animationName == "PointToCraftingBoard") {
            animPointerCraftingBoard.SetBool("Visible", true);
            animPointerCraftingBoard.SetBool("IsBobbing", true);
        }
        else if (dc.animationName == "PointToInventory") {
            animPointerInventory.SetBool("Visible", true);
            animPointerInventory.SetBool("IsBobbing", true);
        }
        else if (dc.animationName == "PointToPatienceBar") {
            animPointerPatienceBar.SetBool("Visible", true);
            animPointerPatienceBar.SetBool("IsBobbing", true);
        }
        else if (dc.animationName == "PointToCompendiumIcon") {
            animPointerCompendiumIcon.SetBool("Visible", true);
            animPointerCompendiumIcon.SetBool("IsBobbing", true);
        }
        else if (dc.animationName == "StopPointing") {
            animPointerOptions.SetBool("Visible", false);
            animPointerOptions.SetBool("IsBobbing", false);
            animPointerStartingElements.SetBool("Visible", false);
            animPointerStartingElements.SetBool("IsBobbing", false);
            animPointerCraftingBoard.SetBool("Visible", false);
            animPointerCraftingBoard.SetBool("IsBobbing", false);
            animPointerInventory.SetBool("Visible", false);
            animPointerInventory.SetBool("IsBobbing", false);
            animPointerPatienceBar.SetBool("Visible", false);
            animPointerPatienceBar.SetBool("IsBobbing", false);
            animPointerCompendiumIcon.SetBool("Visible", false);
            animPointerCompendiumIcon.SetBool("IsBobbing", false);
        }
        else if (dc.animationName == "ShowDialogueWindow") {
            animDialogueWindow.SetBool("open", true);
        }
        else if (dc.animationName == "HideDialogueWindow") {
            animDialogueWindow.SetBool("open", false);
        }
        else if (dc.animationName == "ShowPatienceMeter") {
            animPatienceBar.SetBool("inFrame", true);
        }
        else if (dc.animationName == "HidePatienceMeter") {
            animPatienceBar.SetBool("inFrame", false);
        } 
        else if (dc.animationName == "ShowPresentationWindow") {
            animPresentationImage.sprite = CoreHelpers.LoadItemSpriteOrPlaceholder(dc.textContent);
            animPresentationAnimator.SetBool("show", true);
        }
        else if (dc.animationName == "HidePresentationWindow") {
            animPresentationAnimator.SetBool("show", false);
        }
    }
    /// <summary>
    /// Non-text component types return early. Only Text components fill the entry with a bold
    /// speaker line followed by the text.
    /// </summary>
    private void AddToLog(DialogueComponent dc) {
        if (dc.type == DialogueComponentType.Animation) {
            return;
        }
        if (dc.type == DialogueComponentType.CharacterChange) {
            return;
        }
        if (dc.type == DialogueComponentType.MusicChange) {
            return;
        }
        if (dc.type == DialogueComponentType.SFX) {
            return;
        }
        if (dc.type == DialogueComponentType.Condition) {
            return;
        }

        GameObject logEntry = Instantiate(LogEntryPrefab);
        TextMeshProUGUI logText = logEntry.GetComponent<TextMeshProUGUI>();

        if (dc.type == DialogueComponentType.Text) {
            logText.text = "<b>" + dc.speakerName + "</b><br>";
            logText.text += dc.textContent;
        }

        logEntry.transform.SetParent(LogGrid.transform);
        // SetParent keeps world scale by default, so the local scale is reset to make the entry
        // fit the grid.
        logEntry.transform.localScale = new Vector3(1f, 1f, 1f);
        logEntry.SetActive(true);
    }

    /// <summary>
    /// The trait-based fallback for compound triggers. It splits the compound's categoryTrait on
    /// commas, drops empty entries, and tries each trait in order as "[trait]". For example,
    /// "Metal,,Acid" checks "[Metal]" and then "[Acid]", and the first trait with a matching
    /// dialogue whose prereqs pass wins. Returns null for trigger types that have no bucket here.
    /// </summary>
    Dialogue FindAltTriggerInDialogue(string compoundNameId, DialogueTriggerType triggerType) {
        Compound triggeredCompound = FindObjectOfType<ComboManager>().compounds[compoundNameId];
        List<Dialogue> dialoguesToCheck = null;
        if (triggeredCompound != null) {
            if (triggerType == DialogueTriggerType.OnCompoundCreate) {
                dialoguesToCheck = onCompoundCreateDialogues;
            }
            else if (triggerType == DialogueTriggerType.OnPresentation) {
                dialoguesToCheck = onPresentationDialogues;
            }
            else if (triggerType == DialogueTriggerType.OnAddToBoard) {
                dialoguesToCheck = onAddToBoardDialogues;
            }
            if (dialoguesToCheck != null) {
                List<string> categoryTraits = new List<string>(triggeredCompound.categoryTrait.Split(',')).FindAll(t => t != "");
                foreach (string trait in categoryTraits) {
                    Dialogue triggerDialogue = dialoguesToCheck.Find(d => d.compoundTriggers.Contains("[" + trait + "]") && CheckDialoguePrereqs(d));
                    if (triggerDialogue != null) {
                        return triggerDialogue;
                    }
                }
            }
        }
        return null;
    }

    /*  Returns if a given dialog is viable based on prereqs of presented compounds and patience */
    public bool CheckDialoguePrereqs(Dialogue d) {
        if (d.prereqPresentedCompoundIds != "") {
            string[] compoundIds = d.prereqPresentedCompoundIds.Split(',');
            foreach (string compoundId in compoundIds) {
                if (!ComboManager.instance.presentedCompounds.Exists(c => c.compoundNameId == compoundId)) {
                    return false;
                }
            }
        }
        if (ComboManager.instance.currentPatience < d.prereqPatienceMinimum) {
            return false;
        }
        if (ComboManager.instance.currentPatience > d.prereqPatienceMaximum) {
            return false;
        }
        return true;
    }
}
