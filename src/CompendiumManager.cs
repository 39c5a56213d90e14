/*
 * Builds a grid of compound cards from ComboManager's compound table at Start and wires buttons to
 * open and close that compendium window. On request it also fills a separate lookup window for one
 * compound id. Opening or closing either window sets its animator's "open" bool and turns its
 * ScrollRect's vertical scrolling on or off together. The lookup shows the compound's traits and
 * the recipes that produce it, but only recipes that SceneController's player data marks as known;
 * the rest are counted. Other components reach it through the static instance.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CompendiumManager : MonoBehaviour
{
    // PUBLIC INSTANCE FOR SINGLETON
    public static CompendiumManager instance;

    /// <summary>
    /// The compendium window's parts: the two buttons drive OpenCompendium and CloseCompendium, and
    /// each card made from compendiumCompPrefab is parented under compendiumGrid.
    /// </summary>
    public Button compendiumButton;
    public ScrollRect compendiumWindow;
    public Transform compendiumGrid;
    public GameObject compendiumCompPrefab;
    /// <summary>
    /// Not placed directly; each card's drag handler receives it as its compoundPrefab.
    /// </summary>
    public GameObject compendiumDragPrefab;
    public Animator compendiumWindowAnimator;
    public Button compendiumExitButton;

    /// <summary>
    /// The lookup window's parts, all refilled by OpenCompendiumLookup for the chosen item id.
    /// </summary>
    public ScrollRect lookupWindow;
    public Transform lookupRecipeGrid;
    public Animator lookupWindowAnimator;
    public Button lookupExitButton;
    public Image lookupItemImage;
    public TextMeshProUGUI lookupItemName;
    public Transform lookupTraitGrid;
    public TextMeshProUGUI lookupRecipesRemaining;

    /// <summary>
    /// Trait icons go into lookupTraitGrid. Recipe rows holding up to two recipe prefabs each,
    /// followed by one remaining-count row, go into lookupRecipeGrid.
    /// </summary>
    public GameObject lookupRecipePrefab;
    public GameObject lookupTraitPrefab;
    public GameObject lookupRowPrefab;
    public GameObject lookupRecipesRemainingRowPrefab;

    private void Awake()
    {
        // Destroy instance if it's already there and it's not this
        if (instance != null && instance != this)
        {
            // The duplicate object is destroyed and the first instance keeps the static field.
            Destroy(gameObject);
            // Without this return the duplicate would still run instance = this, because Destroy
            // takes effect later.
            return;
        }

        // Set instance
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Build Compendium From All Compounds
        ConstructCompendium();

        // Open Compendium On Click
        compendiumButton.onClick.AddListener(OpenCompendium);

        // Close Compendium On Exit Click
        compendiumExitButton.onClick.AddListener(CloseCompendium);
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OpenCompendium()
    {
        compendiumWindow.vertical = true;
        compendiumWindowAnimator.SetBool("open", true);
    }

    void CloseCompendium()
    {
        compendiumWindow.vertical = false;
        compendiumWindowAnimator.SetBool("open", false);
    }

    public void OpenCompendiumLookup(string itemId)
    {
        // Clear Recipes
        foreach (Transform child in lookupRecipeGrid.transform)
        {
            // Unity's Destroy is deferred to the end of the frame, so enumerating the children
            // while destroying them still visits every child.
            Destroy(child.gameObject);
        }

        // Clear Traits
        foreach (Transform child in lookupTraitGrid.transform)
        {
            Destroy(child.gameObject);
        }

        // Update Sprite and Name Text
        lookupItemImage.sprite = CoreHelpers.LoadSpriteOrPlaceholder("Icons/" + itemId);

        // Find compound by itemId
        Compound compound;
        // TryGetValue leaves compound null when the id is missing.
        ComboManager.instance.compounds.TryGetValue(itemId, out compound);
        if (compound == null)
        {
            // On a missing id the grids are already cleared and the sprite set, but the name keeps
            // its old text and the window is not opened.
            return;
        }
        lookupItemName.text = compound.fullName;

        // Trait group
        string[] traitGroups = compound.categoryTrait.Split(',');
        foreach (var symbol in traitGroups)
        {
            // Split yields empty entries for input such as "A,,B" or an empty categoryTrait, and
            // these get no icon.
            if (symbol == "") continue;

            GameObject o = Instantiate(lookupTraitPrefab);
            CompendiumLookupTraitManager cltm = o.GetComponentInChildren<CompendiumLookupTraitManager>();
            cltm.SetTraitSymbol(symbol);
            o.transform.SetParent(lookupTraitGrid);
            o.transform.localScale = new Vector3(1, 1, 1);
            o.transform.SetAsLastSibling();
        }

        // Find relevant Combos and ComboAlts
        List<Combo> relevantCombos = ComboManager.instance.combos.FindAll((c) => c.result.compoundNameId == itemId);
        // Combos match on their result compound's id, while ComboAlts store the result id as a
        // plain string.
        List<ComboAlt> relevantComboAlts = ComboManager.instance.comboAlts.FindAll((ca) => ca.result == itemId);

        int hiddenRecipes = 0;
        int discovered = 0;
        // Only a placeholder: discovered starts at 0, so the first known recipe always
        // instantiates a real row before anything is parented.
        GameObject currentRowObject = lookupRowPrefab;
        // Loop through relevant Combos and create each active Recipe item (if known)
        foreach (Combo recipe in relevantCombos)
        {
            // Recipes missing from the player's known list are only counted, never shown.
            bool found = SceneController.instance.playerData.knownCombos.Exists((combo) => Combo.IsEqual(combo, recipe));
            if (!found)
            {
                hiddenRecipes++;
                continue;
            }
            // Two recipes per row. With three known recipes, discovered values 0 and 2 start new
            // rows, so the third recipe sits alone in a second row.
            if (discovered % 2 == 0)
            {
                currentRowObject = Instantiate(lookupRowPrefab);
                currentRowObject.transform.SetParent(lookupRecipeGrid);
                currentRowObject.transform.localScale = new Vector3(1, 1, 1);
            }

            discovered++;

            GameObject o = Instantiate(lookupRecipePrefab);

            CompendiumLookupRecipeManager clrm = o.GetComponentInChildren<CompendiumLookupRecipeManager>();
            clrm.UpdateRecipe(recipe.comp1.compoundNameId, recipe.comp2.compoundNameId);

            o.transform.SetParent(currentRowObject.transform);
            o.transform.localScale = new Vector3(1, 1, 1);
            o.transform.SetAsLastSibling();
        }

        // Loop through relevant ComboAlts and create each recipe item (if known)
        foreach (ComboAlt traitRecipe in relevantComboAlts)
        {
            // Same known-or-hidden split as above, using the player's known ComboAlts and
            // ComboAlt.IsEqual.
            bool found = SceneController.instance.playerData.knownComboAlts.Exists((ca) => ComboAlt.IsEqual(ca, traitRecipe));
            if (!found)
            {
                hiddenRecipes++;
                continue;
            }

            // discovered carries over from the Combo loop, so an alt can fill the second slot of a
            // row that a Combo started.
            if (discovered % 2 == 0)
            {
                currentRowObject = Instantiate(lookupRowPrefab);
                currentRowObject.transform.SetParent(lookupRecipeGrid);
                currentRowObject.transform.localScale = new Vector3(1, 1, 1);
            }

            discovered++;

            GameObject o = Instantiate(lookupRecipePrefab);

            CompendiumLookupRecipeManager clrm = o.GetComponentInChildren<CompendiumLookupRecipeManager>();
            clrm.UpdateRecipe(traitRecipe.comp1, traitRecipe.comp2);

            o.transform.SetParent(currentRowObject.transform);
            o.transform.localScale = new Vector3(1, 1, 1);
            o.transform.SetAsLastSibling();
        }

        // Recipes Remaining Tab
        GameObject rr = Instantiate(lookupRecipesRemainingRowPrefab);
        // Added after every recipe row, so it is always the last child of the grid.
        rr.transform.SetParent(lookupRecipeGrid);
        rr.transform.localScale = new Vector3(1, 1, 1);
        rr.transform.SetAsLastSibling();
        TextMeshProUGUI recipeRemainingText = rr.GetComponentInChildren<TextMeshProUGUI>();
        // For example, 3 hidden recipes gives "+3 Undiscovered Recipes".
        recipeRemainingText.text = (hiddenRecipes == 0) ? "All Recipes Discovered!" : "+" + hiddenRecipes + " Undiscovered Recipes";

        // Open Window
        lookupWindow.vertical = true;
        lookupWindowAnimator.SetBool("open", true);
    }

    public void CloseCompendiumLookup()
    {
        // Close Window
        lookupWindow.vertical = false;
        lookupWindowAnimator.SetBool("open", false);
    }

    /// <summary>
    /// Runs once from Start, so ComboManager.instance.compounds must already be filled by then.
    /// Cards appear in the dictionary's enumeration order.
    /// </summary>
    void ConstructCompendium()
    {
        // Loop through all compounds
        foreach (var compound in ComboManager.instance.compounds)
        {
            // Instantiate new compendium card object
            GameObject o = Instantiate(compendiumCompPrefab);

            // Set Compound Data
            CompoundMB cmb = o.GetComponentInChildren<CompoundMB>();
            cmb.SetFromCompound(compound.Value);

            // Set Drag
            CompoundDragHandler cdh = o.GetComponentInChildren<CompoundDragHandler>();
            cdh.parentScrollRect = compendiumWindow.transform;
            cdh.dragObjectParent = transform;
            // The card needs a hold 0.2 longer than ComboManager's comboHoldTime.
            cdh.holdTime = ComboManager.instance.comboHoldTime + 0.2f;
            cdh.maxScrollVelocityInDrag = ComboManager.instance.comboMaxScrollVelocity;
            cdh.compoundPrefab = compendiumDragPrefab;
            // This callback closes the compendium window.
            cdh.onDragStart = CloseCompendium;

            cdh.enabled = true;

            // Update name and image
            CompendiumCompoundManager ccm = o.GetComponent<CompendiumCompoundManager>();
            TextMeshProUGUI nameText = o.GetComponentInChildren<TextMeshProUGUI>();
            // Checked in this order. Compounds in ComboManager's discovered list show name and
            // image. Compounds only in the player's known list also get SetUndiscovered. All
            // others get only SetUnknown.
            if (ComboManager.instance.discoveredCompounds.Exists((c) => c.compoundNameId == compound.Value.compoundNameId))
            {
                nameText.text = cmb.fullName;
                ccm.SetImage(compound.Value.compoundNameId);
            }
            else if (SceneController.instance.playerData.knownCompounds.Exists((c) => c.compoundNameId == compound.Value.compoundNameId))
            {
                nameText.text = cmb.fullName;
                ccm.SetImage(compound.Value.compoundNameId);
                ccm.SetUndiscovered();
            }
            else
            {
                ccm.SetUnknown();
            }

            // Set parent and clean scale
            o.transform.SetParent(compendiumGrid.transform);
            // SetParent keeps world scale by default and changes localScale to do so; resetting it
            // to 1 makes the card take the grid's scale.
            o.transform.localScale = new Vector3(1, 1, 1);

            // Update Active state
            o.SetActive(true);
        }
    }
}
