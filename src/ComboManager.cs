/*
 * Runs one level's crafting board. At start it loads compounds and recipes from JSON text
 * resources, then lets the player place compounds into two slots. On combine it looks for an exact
 * recipe first and a trait-based alternate recipe second. Each successful combine records the
 * result in SceneController's player data, adds it to a scrolling history, spends one patience
 * point and raises onCompoundCreate. Presentations go through a confirm window, and other code
 * reports star ratings back through SetBestCompound. The board locks when patience reaches zero;
 * the save and rating screen run when LosePatience is called at zero patience or with a loss of 0.
 */
using Newtonsoft.Json.Linq;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene singleton; other objects reach it through the static instance set in Awake.
/// </summary>
public class ComboManager : MonoBehaviour
{
    // Singleton instance
    public static ComboManager instance;
    /// <summary>
    /// Keyed by compoundNameId. Lookups elsewhere in this class index this map directly, so an
    /// unknown id throws KeyNotFoundException.
    /// </summary>
    public Dictionary<string, Compound> compounds = new Dictionary<string, Compound>();
    /// <summary>
    /// Recipes whose two inputs and result are all known compound ids.
    /// </summary>
    public List<Combo> combos = new List<Combo>();
    /// <summary>
    /// Recipes whose inputs are not both known ids, kept as raw strings; bracketed inputs are
    /// matched by trait in IsValidComboAltResult.
    /// </summary>
    public List<ComboAlt> comboAlts = new List<ComboAlt>();
    /// <summary>
    /// Resource name under Resources/Data, without extension, read as a JSON array of compound
    /// objects.
    /// </summary>
    public string compoundsJsonFileName;
    /// <summary>
    /// Resource name under Resources/Data, read as a JSON array of objects with comp1, comp2 and
    /// result fields.
    /// </summary>
    public string combosJsonFileName;
    public string[] availableElements;
    /// <summary>
    /// PresentCompound appends each confirmed presentation here, and repeats are kept.
    /// </summary>
    public List<Compound> presentedCompounds;
    /// <summary>
    /// Set once patience reaches zero. While it is true, AddCompound, RemoveCompound and
    /// OnCombineClick return at once.
    /// </summary>
    private bool isLocked;

    // GUI prefabs
    public GameObject baseElePanel;
    public GameObject comboScrollWindow;
    public GameObject comboBoxPrefab;
    public Transform comboScrollRect;
    public float comboHoldTime;
    public float comboMaxScrollVelocity;

    // Rating stuff
    private KeyValuePair<Compound, int> bestCompound;
    /// <summary>
    /// Compounds reached in this level: the starting set plus each new combine result, with no
    /// duplicate ids added by OnCombineClick.
    /// </summary>
    public List<Compound> discoveredCompounds;

    // Combo stuff
    public Image comboImage1;
    public Image comboImage2;
    public Button combineButton;
    public Animator combineAnimator;
    public Animator combinePanelGlowAnimator;
    public Animator PresentConfirmAnimator;
    public Button PresentConfirmButton;
    public Button PresentCancelButton;
    public Image PresentConfirmImage; // The image in the confirm window
    /// <summary>
    /// Id held between ConfirmPresent and PresentCompound; CancelPresent clears it.
    /// </summary>
    private string currentPresentingCompoundId;

    // End game stuff
    public GameObject ratingScreen;
    public Image presentedItem; // the thing in the center of the end screen
    /// <summary>
    /// DisplayRatingScreen fills one entry per star earned, so this needs at least as many entries
    /// as the highest rating passed to SetBestCompound.
    /// </summary>
    public Image[] starImages;
    public Button ratingExitButton; // to select area

    // Patience
    public int currentPatience;
    public Slider patienceSlider;
    public Image patienceImage;
    public TextMeshProUGUI patienceText;
    public Sprite patienceFaceLow;
    public Sprite patienceFaceMid;
    public Sprite patienceFaceHigh;
    public PlayerData gameSaveData;

    // Misc buttons
    public Button saveButton;

    // Events
    public delegate void OnCompoundCreate(string compoundNameId);
    /// <summary>
    /// Raised at the end of every successful combine with the result's id.
    /// </summary>
    public static event OnCompoundCreate onCompoundCreate;
    public delegate void OnPresentation(string compoundNameId);
    /// <summary>
    /// Raised when the player confirms a presentation, before the compound is added to
    /// presentedCompounds.
    /// </summary>
    public static event OnPresentation onPresentation;
    public delegate void OnRatingEnd(string starRating);
    /// <summary>
    /// Carries the best star count, as a string, when the rating screen is closed.
    /// </summary>
    public static event OnRatingEnd onRatingEnd;
    public delegate void OnPatienceChange(int patienceAmount);
    /// <summary>
    /// Carries the patience left after each LosePatience call, which can be negative.
    /// </summary>
    public static event OnPatienceChange onPatienceChange;
    public delegate void OnAddToBoard(string compoundNameId);
    /// <summary>
    /// Raised by AddCompound whenever it gets past the slot choice.
    /// </summary>
    public static event OnAddToBoard onAddToBoard;

    /// <summary>
    /// Keeps the first ComboManager as instance and destroys the GameObject of any later one.
    /// </summary>
    void Awake() {
        // Have the level combo manager persist in the scene
        if (instance != null && instance != this) {
            // Destroy self because only one needs to exist
            Destroy(this.gameObject);
            // Returning here stops the duplicate from overwriting instance.
            return;
        }
        instance = this;
    }

    /// <summary>
    /// The order matters: the compounds map must be filled before the starting list, the recipe
    /// rows and the base panel index into it.
    /// </summary>
    void Start()
    {
        // Data initialisation
        discoveredCompounds = new List<Compound>();
        isLocked = false;

        // Loading compound list something like this
        string compoundJsonRaw = Resources.Load<TextAsset>("Data/" + compoundsJsonFileName).text;
        // Each JSON entry supplies five string fields; otherTrait is not read here and keeps its
        // default empty string.
        foreach(JObject jsonCompound in JArray.Parse(compoundJsonRaw).Children<JObject>()) {
            Compound newCompound = new Compound();
            newCompound.compoundNameId = (string)jsonCompound.Property("compoundNameId").Value;
            newCompound.fullName = (string)jsonCompound.Property("fullName").Value;
            newCompound.shortName = (string)jsonCompound.Property("shortName").Value;
            newCompound.categoryTrait = (string)jsonCompound.Property("categoryTrait").Value;
            newCompound.eleTrait = (string)jsonCompound.Property("eleTrait").Value;

            // Indexer assignment, so a later entry with the same id replaces the earlier one
            // instead of throwing.
            compounds[newCompound.compoundNameId] = newCompound;
        }

        // Starting ids come from SceneController and must all exist in compounds.
        foreach (string compoundId in SceneController.levelStartingCompounds) {
            discoveredCompounds.Add(compounds[compoundId]);
        }

        // Loading combo list now
        string combosJsonRaw = Resources.Load<TextAsset>("Data/" + combosJsonFileName).text;
        foreach (JObject jsonCombo in JArray.Parse(combosJsonRaw).Children<JObject>()) {
            string comp1Name = (string)jsonCombo.Property("comp1").Value;
            string comp2Name = (string)jsonCombo.Property("comp2").Value;
            string resultCompoundName = (string)jsonCombo.Property("result").Value;
            // If all three ids are known, the row becomes an exact Combo. If only the result is
            // known and it contains no '*', the row becomes a ComboAlt. Any other row is dropped.
            // For example comp1 "[x]", comp2 "w", result "r" becomes an alt when "w" and "r" are
            // ids but "[x]" is not.
            if (compounds.ContainsKey(comp1Name) && compounds.ContainsKey(comp2Name) && compounds.ContainsKey(resultCompoundName)) {
                // Construct normal combos
                combos.Add(new Combo(compounds[comp1Name], compounds[comp2Name], compounds[resultCompoundName]));
            } else if (compounds.ContainsKey(resultCompoundName) && !resultCompoundName.Contains("*")) {
                // Construct alt combos
                ComboAlt newComboAlt = new ComboAlt(comp1Name, comp2Name, resultCompoundName);
                comboAlts.Add(newComboAlt);
            }
        }

        // Finish setting up the game board
        ConstructBaseElePanel(SceneController.levelStartingCompounds);
        // The slider's maximum is pinned to the starting patience, so the bar shows the fraction
        // left.
        currentPatience = SceneController.levelStartingPatience;
        patienceSlider.maxValue = currentPatience;
        patienceSlider.value = currentPatience;
        patienceText.text = currentPatience.ToString();

        // Interaction listeners
        combineButton.onClick.AddListener(OnCombineClick);
        ratingExitButton.onClick.AddListener(EndRating);
        PresentConfirmButton.onClick.AddListener(PresentCompound);
        PresentCancelButton.onClick.AddListener(CancelPresent);

        // Start dialogue
        DialogueManager dm = FindObjectOfType<DialogueManager>();
        // Dialogue starts only after the board, patience display and button listeners are set up.
        dm.InitDialogues();
        dm.StartSceneDialogue();
    }

    /// <summary>
    /// Puts a compound into the first free slot. When both slots are full, it uses the slot the
    /// drop landed on; if both flags are false it changes nothing. Afterwards it raises
    /// onAddToBoard and sets the combine button's glow.
    /// </summary>
    public void AddCompound(string compoundNameId, bool onComp1, bool onComp2)
    {
        if (isLocked) { return; }

        // Slots are read through their CompoundMB ids; an id of "" or "empty" counts as free.
        CompoundMB comp1MB = comboImage1.GetComponent<CompoundMB>();
        CompoundMB comp2MB = comboImage2.GetComponent<CompoundMB>();
        Compound addedCompound = compounds[compoundNameId]; // we already know it must be in compounds

        // Play sound
        SceneController.instance.SFXController.pitch = Random.Range(0.8f, 1.2f);
        // The pitch is randomised between 0.8 and 1.2, and the clip path comes from eleTrait. The
        // sound plays before the slot choice, so it plays even when nothing is placed.
        SceneController.instance.SFXController.PlayOneShot(CoreHelpers.LoadSfxOrNone("ElementSounds/" + addedCompound.eleTrait));

        // Attempt adding it to one of the combo areas
        if (comp1MB.compoundNameId == "" || comp1MB.compoundNameId == "empty") { // If the current combo icon in the box is default one
            SetCombo1To(compoundNameId);
        } else if (comp2MB.compoundNameId == "" || comp2MB.compoundNameId == "empty") { // If the slot is empty
            SetCombo2To(compoundNameId);
        } else if (onComp1) { // Fill up whatever slot that the user dragged to
            SetCombo1To(compoundNameId);
        } else if (onComp2) {
            SetCombo2To(compoundNameId);
        } else {
            // Both slots are full and no target slot was given: return before onAddToBoard is
            // raised.
            return;
        }
        // Also raised when SetCombo1To or SetCombo2To skipped the assignment because the other
        // slot already held the same id.
        onAddToBoard(compoundNameId);

        // Display combine button lighting as enabled || NOTE: If there is any possible combo, treat as can combine
        if (comp1MB.compoundNameId != ""  && comp2MB.compoundNameId != "") {
            // The glow is on when an exact recipe matches the pair in either order, or when an alt
            // recipe matches by trait. The alt check indexes compounds with both slot ids.
            combineAnimator.SetBool("canCombine", combos.Exists(combo => combo.HasCompoundsAsComponents(comp1MB.compoundNameId, comp2MB.compoundNameId)) || comboAlts.Exists(comboAlt => IsValidComboAltResult(comboAlt, compounds[comp1MB.compoundNameId], compounds[comp2MB.compoundNameId]))); 
        } else { combineAnimator.SetBool("canCombine", false); }
    }

    /// <summary>
    /// Clears the slot whose Image name equals the given name. The name is the compound id after
    /// SetCombo1To or SetCombo2To and "empty" after a reset; with no match nothing happens.
    /// </summary>
    public void RemoveCompound (string compoundName)
    {
        if (isLocked) { return; }

        if (comboImage1.name == compoundName ) {
            // The glow flag defaults to true, so removing either slot also turns the combine glow
            // off.
            ResetComboArea(true, false);
        } else if (comboImage2.name == compoundName) {
            ResetComboArea(false, true);
        }
    }

    /// <summary>
    /// Does nothing when slot two already holds this id, so these setters cannot put the same
    /// compound in both slots.
    /// </summary>
    private void SetCombo1To(string compoundNameId)
    {
        if (comboImage2.GetComponent<CompoundMB>().compoundNameId != compoundNameId) {
            comboImage1.GetComponent<CompoundMB>().SetFromCompound(compounds[compoundNameId]);
            // The Image name mirrors the id so that RemoveCompound can match on it.
            comboImage1.name = compoundNameId;
            comboImage1.sprite = CoreHelpers.LoadSpriteOrPlaceholder("Icons/" + compoundNameId);
        }
    }

    /// <summary>
    /// Mirror of SetCombo1To for slot two, checked against slot one.
    /// </summary>
    private void SetCombo2To(string compoundNameId)
    {
        if (comboImage1.GetComponent<CompoundMB>().compoundNameId != compoundNameId) { // Stop adding a same compound to both boxes
            comboImage2.GetComponent<CompoundMB>().SetFromCompound(compounds[compoundNameId]);
            comboImage2.name = compoundNameId;
            comboImage2.sprite = CoreHelpers.LoadSpriteOrPlaceholder("Icons/" + compoundNameId);
        }
    }
    /// <summary>
    /// Every flag defaults to true, so a call with no arguments clears both slots and the combine
    /// glow.
    /// </summary>
    private void ResetComboArea(bool c1 = true, bool c2 = true, bool cButton = true)
    {
        if (c1) {
            comboImage1.name = "empty";
            // Clear empties the slot's CompoundMB, and the sprite returns to the shared blank back
            // image.
            comboImage1.GetComponentInChildren<CompoundMB>().Clear();
            comboImage1.sprite = Resources.Load<Sprite>("Characters/None_Back");
        }
        if (c2) {
            comboImage2.name = "empty";
            comboImage2.GetComponentInChildren<CompoundMB>().Clear();
            comboImage2.sprite = Resources.Load<Sprite>("Characters/None_Back");
        }
        if (cButton) {
            combinePanelGlowAnimator.SetBool("glowing", false);
            combineAnimator.SetBool("canCombine", false);
        }
    }

    /// <summary>
    /// Hides every bubble tagged EleBubble. Then, for each starting id at index i, it shows each
    /// bubble whose name contains i+1 and loads that compound into it. It also registers each
    /// starting compound as known in the player data.
    /// </summary>
    private void ConstructBaseElePanel(List<string> startingCompoundIds)
    {
        GameObject[] baseCompoundIcons = GameObject.FindGameObjectsWithTag("EleBubble");
        foreach (GameObject bubble in baseCompoundIcons) {
            bubble.SetActive(false);
        }

        for (int i = 0; i < startingCompoundIds.Count; i++) { // for each compound in the array
            SceneController.instance.playerData.AddKnownCompound(compounds[startingCompoundIds[i]]);
            foreach (GameObject bubble in baseCompoundIcons) { // for each base element bubble in the scene
                // Matching is by substring. A bubble whose name contains "12" also contains "1"
                // and "2", so it is set for indexes 0, 1 and 11, and the last match wins.
                if (bubble.name.Contains((i + 1).ToString())) { // assuming there is a bubble for every element in the array
                    bubble.SetActive(true);
                    CompoundMB compMB = bubble.GetComponentInChildren<CompoundMB>();
                    compMB.SetFromCompound(compounds[startingCompoundIds[i]]);

                    Image icon = compMB.GetComponent<Image>();
                    // Unlike the combo slots, this loads the icon directly, so a missing icon
                    // leaves the sprite null instead of a placeholder.
                    icon.sprite = Resources.Load<Sprite>("Icons/" + compounds[startingCompoundIds[i]].compoundNameId);
                    icon.name = compounds[startingCompoundIds[i]].compoundNameId;
                }
            }
        }
    }

    /// <summary>
    /// Turns the two slots into a result. An exact Combo, matched in either order, takes precedence
    /// over an alt recipe, and with no match the method returns with no cost. On success it records
    /// the result, adds a box at the front of the history list, clears the slots, scrolls to the
    /// front and spends one patience point.
    /// </summary>
    private void OnCombineClick()
    {
        if (isLocked) { return; }

        CompoundMB comp2MB = comboImage2.GetComponentInChildren<CompoundMB>();
        CompoundMB comp1MB = comboImage1.GetComponentInChildren<CompoundMB>();

        // Returns when either slot holds an id that is not a compound key, before the direct
        // lookups below.
        if (!compounds.ContainsKey(comp1MB.compoundNameId) || !compounds.ContainsKey(comp2MB.compoundNameId)) { return; }

        Compound comp1 = compounds[comp1MB.compoundNameId];
        Compound comp2 = compounds[comp2MB.compoundNameId];


        if (comp1 == null || comp2 == null) { return; }

        // Find if combo already exists in list
        Combo foundCombo = combos.Find(c => c.comp1.compoundNameId == comp1.compoundNameId && c.comp2.compoundNameId == comp2.compoundNameId 
                                        || c.comp1.compoundNameId == comp2.compoundNameId && c.comp2.compoundNameId == comp1.compoundNameId);

        // The alt lookup runs even when an exact combo is found, but its result is used only when
        // there is none.
        ComboAlt foundComboAlt = comboAlts.Find(comboAlt => IsValidComboAltResult(comboAlt, comp1, comp2));

        Compound newCompound;
        if (foundCombo != null) {
            newCompound = foundCombo.result;
            SceneController.instance.playerData.AddKnownCombo(foundCombo);
        } else if (foundComboAlt != null) {
            newCompound = compounds[foundComboAlt.result];
            SceneController.instance.playerData.AddKnownComboAlt(foundComboAlt);
        } else {
            return;
        }

        // Add the new compound to the list of history
        if (!discoveredCompounds.Exists(c => c.compoundNameId == newCompound.compoundNameId)) {
            discoveredCompounds.Add(newCompound);
        }
        SceneController.instance.playerData.AddKnownCompound(newCompound);

        // Create a combo box in the scroll list with that compound
        GameObject newComboBox = Instantiate(comboBoxPrefab);
        newComboBox.GetComponentInChildren<TextMeshProUGUI>().text = newCompound.shortName;
        CompoundMB compMB = newComboBox.GetComponentInChildren<CompoundMB>();
        compMB.SetFromCompound(newCompound);
        Image icon = compMB.GetComponentInChildren<Image>();
        icon.sprite = CoreHelpers.LoadSpriteOrPlaceholder("Icons/" + newCompound.compoundNameId);
        newComboBox.transform.SetParent(comboScrollWindow.transform);
        newComboBox.transform.localScale = new Vector3(1, 1, 1);
        newComboBox.transform.SetAsFirstSibling();
        newComboBox.gameObject.SetActive(true);

        // Reset the combining area
        ResetComboArea();

        // Scroll the scroll window to the front
        StartCoroutine(CompoundScrollToFront());

        // Patience is spent after the board is updated, and onCompoundCreate is raised last.
        LosePatience(1);
        onCompoundCreate(newCompound.compoundNameId);
    }

    /// <summary>
    /// Lowers the horizontal position by 0.13 each frame until it drops below 0. Starting from 1.0
    /// this takes 8 frames and ends near -0.04.
    /// </summary>
    IEnumerator CompoundScrollToFront() 
    {
        ScrollRect scrollRect = comboScrollRect.GetComponent<ScrollRect>(); 
        float currentNormalPos = scrollRect.horizontalNormalizedPosition;

        while (currentNormalPos >= 0.0f) {
            currentNormalPos -= 0.13f;
            scrollRect.horizontalNormalizedPosition = currentNormalPos;
            yield return null;
        }
    }

    /// <summary>
    /// Opens the confirm window for an id and holds that id until the player confirms or cancels.
    /// </summary>
    public void ConfirmPresent(string compoundNameId) {
        PresentConfirmImage.sprite = CoreHelpers.LoadSpriteOrPlaceholder("Icons/" + compoundNameId);
        currentPresentingCompoundId = compoundNameId;
        PresentConfirmAnimator.SetBool("open", true);
    }

    /// <summary>
    /// Called by the confirm button. It raises the event, closes the window and then records the
    /// compound.
    /// </summary>
    public void PresentCompound()
    {
        onPresentation(currentPresentingCompoundId);
        PresentConfirmAnimator.SetBool("open", false);
        presentedCompounds.Add(compounds[currentPresentingCompoundId]);
    }

    /// <summary>
    /// Closes the window and clears the held id; nothing is recorded.
    /// </summary>
    public void CancelPresent()
    {
        PresentConfirmAnimator.SetBool("open", false);
        currentPresentingCompoundId = "";
    }

    /// <summary>
    /// Closes the rating screen and reports the best star count, which is 0 if SetBestCompound was
    /// never called.
    /// </summary>
    public void EndRating()
    {

        ratingScreen.GetComponentInChildren<Animator>().SetBool("open", false);
        onRatingEnd(bestCompound.Value.ToString());
    }

    /// <summary>
    /// Keeps the highest rating. Because of &gt;=, a tie replaces the earlier compound, and since
    /// the default is 0, any first rating of 0 or more replaces it.
    /// </summary>
    public void SetBestCompound(string compoundNameId, int starRating)
    {
        if (starRating >= bestCompound.Value)  {
            bestCompound = new KeyValuePair<Compound, int>(compounds[compoundNameId], starRating);
            
            // The patience area hears of a new best only when bestCompound changes.
            FindObjectOfType<PatienceAreaManager>().ChangeBestPresentation(compoundNameId, starRating);
        }
    }

    /// <summary>
    /// Spends patience and refreshes the slider, number and face. A call with patience already at
    /// zero or below, or with a loss of 0, first saves the level result, shows the rating screen
    /// and locks the board; the deduction still runs afterwards.
    /// </summary>
    public void LosePatience(int patienceLost)
    {
        if (currentPatience <= 0 || patienceLost == 0) { // If already dont have patience, or if some dialogue dont intend to reduce patience
            SaveLevelEndData();
            DisplayRatingScreen();
            isLocked = true;
        }

        currentPatience -= patienceLost;
        patienceSlider.value -= patienceLost;
        // The display never shows below 0, though currentPatience itself can go negative.
        patienceText.text = Mathf.Max(0, currentPatience).ToString();

        // Faces are chosen by fraction of the starting patience. With 8 at start, 2 left (0.25)
        // gives the low face and 4 left (0.5) gives the mid face; above half the sprite is left
        // unchanged.
        if (currentPatience / (float)SceneController.levelStartingPatience <= 0.25) { // If below 25%, angry face
            patienceImage.sprite = patienceFaceLow;
        } else if (currentPatience / (float)SceneController.levelStartingPatience <= 0.50) { // If below 50%, mid face
            patienceImage.sprite = patienceFaceMid;
        }
        onPatienceChange(currentPatience);

        // Check if the player is out of patience, if so, lock the board
        if (currentPatience <= 0) {
            // Locking here blocks further combines, so reaching zero alone does not open the
            // rating screen.
            isLocked = true;
        }
    }

    /// <summary>
    /// Shows the best compound's icon and id, hides the patience area, fills one star per rating
    /// point and opens the rating screen. It reads bestCompound.Key, so a rating must have been set
    /// first.
    /// </summary>
    public void DisplayRatingScreen()
    {
        // Fill up the required images with the corresponding icons for their best rated compounds
        presentedItem.sprite = CoreHelpers.LoadSpriteOrPlaceholder("Icons/" + bestCompound.Key.compoundNameId);
        presentedItem.GetComponentInChildren<TextMeshProUGUI>().text = bestCompound.Key.compoundNameId;
        FindObjectOfType<PatienceAreaManager>().SetPatienceAreaVisible(false);

        // Only the first Value stars are set; the rest keep their current sprite.
        for (int i = 0; i < bestCompound.Value; i++) {
            starImages[i].sprite = CoreHelpers.LoadSpriteOrPlaceholder("Icons/Star");
        }

        // Rating screen to come in
        ratingScreen.GetComponentInChildren<Animator>().SetBool("open", true);
    }

    /// <summary>
    /// Stores bestCompound under the level's dialogue resource name, then writes the player data
    /// through SaveSystem.
    /// </summary>
    private void SaveLevelEndData()
    {
        SceneController.instance.playerData.AddLevelRating(SceneController.levelDialoguesResourceName, bestCompound);
        SaveSystem.SavePlayerData(SceneController.instance.playerData);
    }

    // Concludes a level
    public void EndLevel()
    {
        FindObjectOfType<SceneController>().ReturnToPreviousScene();
    }

    /// <summary>
    /// Checks whether an alt recipe matches a pair in either order. A bracketed side such as "[x]"
    /// matches any compound whose categoryTrait contains ",x,". A side without brackets must equal
    /// the compound id exactly.
    /// </summary>
    private bool IsValidComboAltResult(ComboAlt comboAlt, Compound comp1, Compound comp2)
    {
        string comp1Trait = "";
        if (comboAlt.comp1.Contains("[")) {
            // Substring drops the first and last characters, so "[x]" gives ",x,". A categoryTrait
            // of ",x,y," contains it, but "x,y" without outer commas does not.
            comp1Trait = "," + comboAlt.comp1.Substring(1, comboAlt.comp1.Length - 2) + ",";
        }

        string comp2Trait = "";
        if (comboAlt.comp2.Contains("[")) {
            comp2Trait = "," + comboAlt.comp2.Substring(1, comboAlt.comp2.Length - 2) + ",";
        }

        // A recipe with neither side bracketed cannot match here; it is logged and falls through
        // to false.
        if (comp1Trait == "" && comp2Trait == "") {
            Debug.Log("Invalid alt combo found: " + comboAlt.comp1 + " + " + comboAlt.comp2 + " = " + comboAlt.result); // Temp code for readout

        } else if (comp1Trait == "" && comp2Trait != "") { // Meaning comp2 is compGroup, comp 1 is a full compound
            // The named side may sit in either slot; the other slot is the one checked for the
            // trait.
            if ((comboAlt.comp1 == comp1.compoundNameId && comp2.categoryTrait.Contains(comp2Trait)) 
                || (comboAlt.comp1 == comp2.compoundNameId && comp1.categoryTrait.Contains(comp2Trait))) {
                return true;
            }
        } else if (comp1Trait != "" && comp2Trait == "") {
            if ((comp1.categoryTrait.Contains(comp1Trait) && comboAlt.comp2 == comp2.compoundNameId)
                || (comp2.categoryTrait.Contains(comp1Trait) && comboAlt.comp2 == comp1.compoundNameId)) {
                return true;
            }
        } else if (comp1Trait != "" && comp2Trait != "") {
            if ((comp1.categoryTrait.Contains(comp1Trait) && comp2.categoryTrait.Contains(comp2Trait)) 
                || (comp2.categoryTrait.Contains(comp1Trait) && comp1.categoryTrait.Contains(comp2Trait))) {
                return true;
            }
        }
        return false;
    }
}

/// <summary>
/// Exact recipe of two compounds and a result; its comparisons treat the inputs as unordered.
/// </summary>
[System.Serializable]
public class Combo
{
    public Compound comp1;
    public Compound comp2;
    public Compound result;

    public Combo() { }
    public Combo(Compound comp1, Compound comp2, Compound result)
    {
        this.comp1 = comp1;
        this.comp2 = comp2;
        this.result = result;
    }

    public bool HasCompoundsAsComponents(string comp1Id, string comp2Id)
    {
        if ((comp1.compoundNameId == comp1Id && comp2.compoundNameId == comp2Id)) {
            return true;
        } else if (comp1.compoundNameId == comp2Id && comp2.compoundNameId == comp1Id) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Uses Compound's ==, so compounds compare by id and a null compound never counts as equal.
    /// The inputs may be swapped, but the results must match.
    /// </summary>
    public static bool IsEqual(Combo c1, Combo c2)
    {
        if (c1.comp1 == c2.comp1 && c1.comp2 == c2.comp2 && c1.result == c2.result) {
            return true;
        } else if (c1.comp1 == c2.comp2 && c1.comp2 == c2.comp1 && c1.result == c2.result) {
            return true;
        } else {
            return false;
        }
    }
}

/// <summary>
/// Recipe kept as raw strings because an input can be a bracketed trait group instead of an id.
/// </summary>
[System.Serializable]
public class ComboAlt
{
    public string comp1;
    public string comp2;
    public string result;

    public ComboAlt() { }
    public ComboAlt(string comp1, string comp2, string result)
    {
        this.comp1 = comp1;
        this.comp2 = comp2;
        this.result = result;
    }

    /// <summary>
    /// Plain string comparison in either order, so a bracketed input matches only the same literal
    /// text, not a compound carrying that trait.
    /// </summary>
    public bool HasCompoundsAsComponents(string comp1Id, string comp2Id)
    {
        if ((comp1 == comp1Id && comp2 == comp2Id)) {
            return true;
        } else if (comp1 == comp2Id && comp2 == comp1Id) {
            return true;
        }

        return false;
    }

    public static bool IsEqual(ComboAlt c1, ComboAlt c2)
    {
        if (c1.comp1 == c2.comp1 && c1.comp2 == c2.comp2 && c1.result == c2.result) {
            return true;
        } else if (c1.comp1 == c2.comp2 && c1.comp2 == c2.comp1 && c1.result == c2.result) {
            return true;
        } else {
            return false;
        }
    }
}

/// <summary>
/// Data row read from the compounds JSON; every field defaults to an empty string.
/// </summary>
[System.Serializable]
public class Compound
{
    public string compoundNameId = "";
    public string fullName = "";
    public string shortName = "";
    public string eleTrait = "";
    public string categoryTrait = "";
    /// <summary>
    /// ComboManager.Start does not fill this, so loaded compounds keep it empty.
    /// </summary>
    public string otherTrait = "";

    public Compound() { }
    public Compound(string compoundNameId, string fullName, string shortName, string categoryTrait, string eleTrait, string otherTrait)
    {
        this.compoundNameId = compoundNameId;
        this.fullName= fullName;
        this.shortName= shortName;
        this.categoryTrait= categoryTrait;
        this.eleTrait= eleTrait;
        this.otherTrait= otherTrait;
    }

    /// <summary>
    /// Equality is by compoundNameId. If either side is null the result is false, even when both
    /// are null.
    /// </summary>
    public static bool operator == (Compound comp1, Compound comp2)
    {
        if ((object)comp1 == null || (object)comp2 == null) { return false; }

        if (comp1.compoundNameId == comp2.compoundNameId) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Exact negation of ==: any null side gives true.
    /// </summary>
    public static bool operator != (Compound comp1, Compound comp2)
    {
        if ((object)comp1 == null || (object)comp2 == null) { return true; }

        if (comp1.compoundNameId != comp2.compoundNameId) {
            return true;
        }
        return false;
    }
}
