/*
 * Updates the level's patience panel: it shows the best presented compound with its star rating
 * and slides the panel in or out through its animator.
 */
using UnityEngine;
using UnityEngine.UI;

public class PatienceAreaManager : MonoBehaviour
{
    public Image[] stars;
    public Image bestPresentationImage;
    public GameObject patienceContainer;

    public void ChangeBestPresentation(string compoundNameId, int starRating) {
        bestPresentationImage.sprite = CoreHelpers.LoadSpriteOrPlaceholder("Icons/" + compoundNameId);
        // Only the first starRating stars are set to the star sprite; the rest are left as they
        // were.
        for (int i = 0; i < starRating; i++) {
            stars[i].sprite = CoreHelpers.LoadSpriteOrNone("Icons/Star");
        }
    }

    public void SetPatienceAreaVisible(bool show) {
        patienceContainer.GetComponent<Animator>().SetBool("inFrame", show);
    }
}
