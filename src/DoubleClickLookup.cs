/*
 * Opens the compendium lookup for this object's CompoundMB id when a pointer click counts as a
 * double click.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DoubleClickLookup : MonoBehaviour, IPointerClickHandler
{
    float lastTimeClick = -1;
    int tap = 0;

    public void OnPointerClick(PointerEventData eventData)
    {
        tap = eventData.clickCount;
        float timeSinceLast = eventData.clickTime;

        // A click counts when Unity reports clickCount 2, or when this click's clickTime is within
        // 0.75 of the previous one. For example, clicks at 10.0 and 10.5 differ by 0.5 and open
        // the lookup.
        if (tap == 2 || Mathf.Abs(timeSinceLast - lastTimeClick) < 0.75f)
        {
            var c = gameObject.GetComponent<CompoundMB>();
            CompendiumManager.instance.OpenCompendiumLookup(c.compoundNameId);
        }

        lastTimeClick = timeSinceLast;
    }
}
