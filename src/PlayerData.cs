/*
 * Serializable save state holding per-level ratings, discovered compounds, combos and alt combos,
 * owned store items with their reputation costs, and tripped flags. Reputation is derived, not
 * stored: the total is the sum of star ratings over all levels and the spent amount is the sum of
 * owned item costs. A level counts as passed once its rating is at least one star.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[System.Serializable]
public class PlayerData
{
    // <LevelName, <FinalCompound, StarsEarned>>
    public Dictionary<string, KeyValuePair<Compound, int>> levelRatings;
    public List<Compound> knownCompounds;
    public List<Combo> knownCombos;
    public List<ComboAlt> knownComboAlts;
    public List<KeyValuePair<string, int>> ownedItemIdCostPairs;   // Saving ScriptableObjects breaks, but strings can be mapped to Assets/_scriptable_objects/StoreItems/Storage

    public List<string> flagsTripped;

    /// <summary>
    /// All collections start out empty, so a new profile holds no nulls. SaveSystem.LoadPlayer
    /// fills in any collection that a loaded file leaves null.
    /// </summary>
    public PlayerData()
    {
        levelRatings = new Dictionary<string, KeyValuePair<Compound, int>>();
        knownCompounds = new List<Compound>();
        knownCombos = new List<Combo>();
        knownComboAlts = new List<ComboAlt>();
        ownedItemIdCostPairs = new List<KeyValuePair<string, int>>();
        flagsTripped = new List<string>();
    }

    public void AddLevelRating(string levelName, Compound compound, int starRating)
    {
        // Assigning through the indexer overwrites any earlier rating for the level, so only the
        // latest result is kept, even a lower one.
        levelRatings[levelName] = new KeyValuePair<Compound, int>(compound, starRating);
    }

    public void AddLevelRating(string levelName, KeyValuePair<Compound, int> levelRating)
    {
        levelRatings[levelName] = levelRating;
    }

    public int GetLevelRating(string levelName)
    {
        // Throws KeyNotFoundException for a level with no rating; HasPassedLevel checks the key
        // before reading.
        return levelRatings[levelName].Value;
    }

    public void AddKnownCompound(Compound compound)
    {
        // Don't add the same compound twice
        if (!knownCompounds.Exists(c => c.compoundNameId == compound.compoundNameId))
        {
            knownCompounds.Add(compound);
        }
    }

    public void AddKnownCombo(Combo combo)
    {
        // Don't add the same combo twice
        if (!knownCombos.Exists(c => Combo.IsEqual(c,combo)))
        {
            knownCombos.Add(combo);
        }
    }

    public void AddKnownComboAlt(ComboAlt comboAlt)
    {
        // Don't add the same alt combo twice
        if (!knownComboAlts.Exists(c => ComboAlt.IsEqual(c, comboAlt)))
        {
            knownComboAlts.Add(comboAlt);
        }
    }

    public bool HasPassedLevel(string levelDialogueId)
    {
        if (levelRatings.ContainsKey(levelDialogueId))
        {
            if (levelRatings[levelDialogueId].Value >= 1)
            {
                return true;
            }
        }
        return false;
    }

    public int GetTotalReputation()
    {
        // For example, ratings of 3, 2 and 0 give a total of 5. If the owned items cost 4 in all,
        // 1 is left to spend.
        int totalrep = 0;

        foreach (KeyValuePair<string, KeyValuePair<Compound, int>> kvp in levelRatings)
        {
            totalrep += kvp.Value.Value;
        }

        return totalrep;
    }

    public int GetSpentReputation()
    {
        int spentrep = 0;

        foreach(KeyValuePair<string, int> kvp in ownedItemIdCostPairs)
        {
            spentrep += kvp.Value;
        }

        return spentrep;
    }
}
