using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One trait's icon in the catalogue lookup.
/// </summary>
public class CompendiumLookupTraitManager : MonoBehaviour
{
    public void SetTraitSymbol(string trait)
    {
        GetComponent<Image>().sprite = CoreHelpers.LoadTraitSpriteOrPlaceholder(trait);
    }
}
