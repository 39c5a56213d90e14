/*
 * Asset for a store item keyed by itemId, with display names, an image, and a reputation and level
 * prerequisite.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
[CreateAssetMenu(fileName = "New Item", menuName = "Store/StoreItem")]
public class StoreItem : ScriptableObject
{
    public enum ItemType { PuzzleBook = 1, Costume, Cosmetic };

    public string itemId;
    public string itemNameFull;
    public string itemNameShort;
    public Image storeImage;

    // Prereqs
    public int repPrereq;
    public string levelIdPrereq;
}
