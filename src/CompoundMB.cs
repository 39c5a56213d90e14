using UnityEngine;

/// <summary>
/// The compound that an icon stands for: starting bubbles, the two combine slots, history boxes
/// and catalogue cards.
/// </summary>
public class CompoundMB : MonoBehaviour
{
    public string compoundNameId;
    public string fullName;

    public void SetFromCompound(Compound compound)
    {
        compoundNameId = compound.compoundNameId;
        fullName = compound.fullName;
    }

    // An emptied slot reads "" again.
    public void Clear()
    {
        compoundNameId = "";
        fullName = "";
    }
}
