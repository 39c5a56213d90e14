/*
 * A single level-select tile. It takes its level data from an optional LevelConfig or from
 * inspector fields, shows the stored star rating and best compound, and locks or unlocks itself.
 * When picked, it writes the starting compounds, dialogue resource and patience into static
 * SceneController fields and loads the game scene, where DialogueManager reads the dialogue
 * resource name.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectTile : MonoBehaviour {
    public string levelDialogueId;
    public int levelStartingPatience;
    public List<string> levelStartingCompoundIds;
    public string levelDialoguePrereq;
    public LevelConfig levelConfig;
    public bool useShortName;
    public bool isLocked;
    public Image[] starImages;
    public Image greyOutPanel;      // Set to active by default, deactivated if needed
    public Button levelSelectButton;// Set to non-active by default, activated if needed
    public TextMeshProUGUI titleText;

    public Image compoundWindow, compoundImage;

    private void Start() {
        UpdateTile();
    }
    public void UpdateTile() {
        // A tile with neither a config nor a dialogue id is left untouched.
        if (levelConfig == null && levelDialogueId == "") {
            return; // exit out, since this is presumed to be a blank tile
        }
        // When a config is set, its values overwrite the inspector fields, so those fields only
        // apply to tiles without a config.
        if (levelConfig != null) {
            this.levelDialogueId = levelConfig.levelDialogueId;
            this.levelStartingPatience = levelConfig.levelStartingPatience;
            this.levelStartingCompoundIds = new List<string>(levelConfig.levelStartingCompoundIds);
            this.levelDialoguePrereq = levelConfig.levelPrereqDialogueId;
        }
        UpdateStarRating();
        UpdateBestSubmission();

        // Update texts
        if (levelConfig != null) {
            titleText.text = (this.useShortName ? levelConfig.levelNameShort : levelConfig.levelNameLong);
        }

        // Update lock status
        if (!isLocked && (SceneController.instance.disableLevelPrereqs || levelDialoguePrereq == "" || SceneController.instance.playerData.HasPassedLevel(levelDialoguePrereq))) {
            levelSelectButton.enabled = true;
            greyOutPanel.gameObject.SetActive(false);
        }
        else {
            levelSelectButton.enabled = false;
            greyOutPanel.gameObject.SetActive(true);
        }
    }


    /// <summary>
    /// Fills the first N star images, where N is the stored rating. starImages must therefore have
    /// at least as many entries as the highest rating.
    /// </summary>
    private void UpdateStarRating() {
        if (SceneController.instance.playerData.HasPassedLevel(levelDialogueId)) {
            int starCount = SceneController.instance.playerData.levelRatings[levelDialogueId].Value;
            for (int i = 0; i < starCount; i++) {
                starImages[i].sprite = CoreHelpers.LoadSpriteOrNone("Icons/Star");
            }
        }
    }

    /// <summary>
    /// Tiles without a compound window or image skip this step; otherwise the best compound stored
    /// for a passed level is shown.
    /// </summary>
    private void UpdateBestSubmission() {
        if (compoundWindow == null || compoundImage == null) {
            return;
        }
        if (SceneController.instance.playerData.HasPassedLevel(levelDialogueId)) {
            Compound compound = SceneController.instance.playerData.levelRatings[levelDialogueId].Key;
            if (compound != null) {
                compoundImage.sprite = CoreHelpers.LoadSpriteOrNone("Icons/" + compound.compoundNameId);
            }
        }
    }

    public void OnLevelSelected() {
        SceneController sc = FindObjectOfType<SceneController>();
        
        // The static list is cleared before refilling so that starting compounds from a previously
        // selected level do not carry over.
        SceneController.levelStartingCompounds.Clear();
        foreach (string compoundId in this.levelStartingCompoundIds) {
            SceneController.levelStartingCompounds.Add(compoundId);
        }
        SceneController.levelDialoguesResourceName = this.levelDialogueId;
        SceneController.levelStartingPatience = this.levelStartingPatience;
        
        sc.FadeAndLoadScene("GameScene");
    }
}
