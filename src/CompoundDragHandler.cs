using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Moves a compound: a press held for holdTime, while the parent list scrolls slower than
/// maxScrollVelocityInDrag, starts a drag of a copy; the object under the pointer on release
/// decides where the compound goes.
/// </summary>
public class CompoundDragHandler : MonoBehaviour, IPointerDownHandler, IBeginDragHandler, IDragHandler, IPointerUpHandler
{
    public Transform parentScrollRect;
    public Transform dragObjectParent;
    public float holdTime;
    public float maxScrollVelocityInDrag;
    public GameObject compoundPrefab;
    public Action onDragStart;

    private bool isPressed;
    private float pressTime;
    private GameObject dragObject;
    private string draggedCompoundId;
    private bool isFromComboSlot;

    public void OnPointerDown(PointerEventData eventData)
    {
        isPressed = true;
        pressTime = Time.time;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // A drag begun before the hold time is the list's scroll, not the compound's.
        if (dragObject == null) {
            isPressed = false;
        }
    }

    void Update()
    {
        if (!isPressed || dragObject != null || Time.time - pressTime < holdTime) { return; }
        ScrollRect scrollRect = parentScrollRect == null ? null : parentScrollRect.GetComponent<ScrollRect>();
        if (scrollRect != null && scrollRect.velocity.magnitude >= maxScrollVelocityInDrag) { return; }
        StartDrag();
    }

    private void StartDrag()
    {
        ComboManager comboManager = ComboManager.instance;
        Compound compound;
        // An empty slot has nothing to drag.
        if (!comboManager.compounds.TryGetValue(GetComponent<CompoundMB>().compoundNameId, out compound)) {
            isPressed = false;
            return;
        }
        draggedCompoundId = compound.compoundNameId;

        dragObject = Instantiate(compoundPrefab, dragObjectParent);
        dragObject.GetComponent<CompoundMB>().SetFromCompound(compound);
        dragObject.GetComponent<Image>().sprite = CoreHelpers.LoadItemSpriteOrPlaceholder(draggedCompoundId);
        dragObject.SetActive(true);
        if (onDragStart != null) {
            onDragStart();
        }

        isFromComboSlot = gameObject == comboManager.comboImage1.gameObject || gameObject == comboManager.comboImage2.gameObject;
        if (isFromComboSlot) {
            comboManager.RemoveCompound(name);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (dragObject != null) {
            dragObject.transform.localPosition = eventData.position;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isPressed = false;
        if (dragObject == null) { return; }
        Destroy(dragObject);
        dragObject = null;

        ComboManager comboManager = ComboManager.instance;
        GameObject target = eventData.pointerCurrentRaycast.gameObject;
        bool onComp1 = target == comboManager.comboImage1.gameObject;
        bool onComp2 = target == comboManager.comboImage2.gameObject;
        if (target != null && target.tag == "PresentArea") {
            comboManager.ConfirmPresent(draggedCompoundId);
        }
        // A compound taken out of a slot and dropped off the slots leaves the board.
        else if (!isFromComboSlot || onComp1 || onComp2) {
            comboManager.AddCompound(draggedCompoundId, onComp1, onComp2);
        }
    }
}
