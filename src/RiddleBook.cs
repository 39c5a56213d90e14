/*
 * A riddle-pack book on the selection screen. Start styles it from its LevelPackage and opens it
 * automatically when its pack is the current one. Opening widens the book and asks
 * RiddlesDisplayManager to show the pack; closing narrows it again.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RiddleBook : MonoBehaviour {
    public LevelPackage levelPack;
    public TextMeshProUGUI bookTitleText;
    public Image bookSymbol, bookFillImage, bookFillShading;
    public Color colorShadeMultiplier;
    public RectTransform bookRect;

    RiddlesDisplayManager riddlesDisplayManager;

    void Start()
    {
        riddlesDisplayManager = FindObjectOfType<RiddlesDisplayManager>();
        bookTitleText.text = this.levelPack.packageTitle;
        bookSymbol.sprite = this.levelPack.packSymbol;
        bookFillImage.color = this.levelPack.packColor;
        // The shading color is the pack color multiplied component-wise by colorShadeMultiplier.
        bookFillShading.color = this.levelPack.packColor * this.colorShadeMultiplier;

        if (SceneController.riddlePackCurrentId == this.levelPack.packageId) {
            OpenRiddleBook();
            OpenRiddleBook();
        }
    }

    public void OpenRiddleBook() {
        // Stopping all coroutines first keeps an expand and a reset from resizing the book at the
        // same time.
        StopAllCoroutines();
        StartCoroutine(ExpandBookSpace());
        riddlesDisplayManager.OpenRiddlePack(levelPack, this);
    }

    public void CloseRiddleBook() {
        StopAllCoroutines();
        StartCoroutine(ResetBookSpace());
    }

    /// <summary>
    /// Widens the book by 6 units per frame, clamped so the width never exceeds 110.
    /// </summary>
    IEnumerator ExpandBookSpace() {
        while (bookRect.rect.width <= 110f) {
            bookRect.sizeDelta = new Vector2(Mathf.Min(bookRect.rect.width + 6f, 110f), bookRect.sizeDelta.y);
            yield return null;
        }
    }

    /// <summary>
    /// Narrows the book by 3 units per frame, clamped so the width never drops below 80.
    /// </summary>
    IEnumerator ResetBookSpace() {
        while (bookRect.rect.width >= 80f) {
            bookRect.sizeDelta = new Vector2(Mathf.Max(bookRect.rect.width - 3f, 80f), bookRect.sizeDelta.y);
            yield return null;
        }
    }
}
