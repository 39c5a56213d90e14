using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A catalogue card's look: found in this level, known from earlier levels, or never seen.
/// </summary>
public class CompendiumCompoundManager : MonoBehaviour
{
    public void SetImage(string compoundNameId)
    {
        GetComponent<Image>().sprite = CoreHelpers.LoadItemSpriteOrPlaceholder(compoundNameId);
    }

    // Known from earlier levels but not found in this one: dimmed, and it can't be dragged.
    public void SetUndiscovered()
    {
        GetComponent<Image>().color = new Color(0.4f, 0.4f, 0.4f);
        GetComponent<CompoundDragHandler>().enabled = false;
    }

    public void SetUnknown()
    {
        GetComponent<Image>().sprite = null;
        GetComponent<CompoundDragHandler>().enabled = false;
    }
}
