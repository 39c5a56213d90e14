using UnityEngine;
using UnityEngine.UI;

public class LevelSelectNavigationButton : MonoBehaviour {
    /// <summary>
    /// The button unlocks when prerequisites are disabled, none is set, or that level is passed;
    /// otherwise it keeps its default locked state.
    /// </summary>
    public Image greyOutImage;          // Set to non-active by default, activated if needed
    public Button navigationButton;     // Set to non-active by default, activated if needed
    public string levelDialogueIdPrereq;
    public Canvas parentCanvas;
    public GameObject parentMenuPanel;
    public Canvas toCanvas;
    public GameObject toMenuPanel;

    void Start()
    {
        if (FindObjectOfType<SceneController>().disableLevelPrereqs || levelDialogueIdPrereq == "" || SceneController.instance.playerData.HasPassedLevel(levelDialogueIdPrereq)) {
            greyOutImage.enabled = false;
            navigationButton.enabled = true;
        }
    }

}
