using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One known recipe in the catalogue lookup: its two ingredients' icons.
/// </summary>
public class CompendiumLookupRecipeManager : MonoBehaviour
{
    public Image comp1Image;
    public Image comp2Image;

    public void UpdateRecipe(string comp1, string comp2)
    {
        comp1Image.sprite = LoadIngredientSprite(comp1);
        comp2Image.sprite = LoadIngredientSprite(comp2);
    }

    // An alt recipe's bracketed category shows its trait's icon.
    private Sprite LoadIngredientSprite(string ingredient)
    {
        if (ingredient.StartsWith("[") && ingredient.EndsWith("]")) {
            return CoreHelpers.LoadTraitSpriteOrPlaceholder(ingredient.Substring(1, ingredient.Length - 2));
        }
        return CoreHelpers.LoadItemSpriteOrPlaceholder(ingredient);
    }
}
