/*
 * Handles navigation on the level-select screen: it opens a button's target canvas and panel,
 * hides a canvas to go back, or fades to the map menu scene.
 */
using UnityEngine;

public class LevelSelectManager : MonoBehaviour {
    // Start is called before the first frame update
    void Start() {
        foreach (var level in SceneController.instance.playerData.levelRatings) {
            
        }
    }
    public void TransitionToMenu(LevelSelectNavigationButton buttonClicked) {
        buttonClicked.toCanvas.gameObject.SetActive(true);
        buttonClicked.toMenuPanel.gameObject.SetActive(true);
    }

    public void BackToPreviousMenu(Canvas currentCanvas) {
        currentCanvas.gameObject.SetActive(false);
    }

    public void BackToMainMenu() {
        FindObjectOfType<SceneController>().FadeAndLoadScene("MapMenu");
    }
}
