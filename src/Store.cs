/*
 * Asset for one map store: its main sprite, the symbol shown when it is a neighbour, its
 * background and its name.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
[CreateAssetMenu(fileName = "New Store", menuName = "Store")]
public class Store : ScriptableObject
{
    public Sprite storeSprite;
    public Sprite storeSymbol;
    public Sprite storeBG;
    public string storeName;
}
