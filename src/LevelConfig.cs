/*
 * Asset holding one level's dialogue ids, its long and short names, its starting patience and the
 * ids of its starting compounds.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "New LevelConfig", menuName = "LevelConfig")]
public class LevelConfig : ScriptableObject
{
    public string levelDialogueId;
    public string levelPrereqDialogueId;
    public string levelNameLong;
    public string levelNameShort;
    public int levelStartingPatience;
    public string[] levelStartingCompoundIds;
}
