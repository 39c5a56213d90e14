/*
 * Asset that groups level configs into a pack with a title, colour and symbol. The pack stays
 * locked until the player has passed the level named by its prerequisite dialogue id.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "New LevelPackage", menuName = "LevelPackage")]
public class LevelPackage : ScriptableObject
{
    public string packageTitle;
    public string packageId;
    public string packagePrereqDialogueId;
    public string packageUnlockText;
    public LevelConfig[] levels;
    public bool unlockedByDefault;

    public Color packColor;
    public Sprite packSymbol;

    public bool IsPackLocked()
    {
        // An empty prerequisite means the pack is never locked and the player data is not
        // consulted.
        if (packagePrereqDialogueId == "")
        {
            return false;
        }
        if (packagePrereqDialogueId != "" && SceneController.instance.playerData.HasPassedLevel(packagePrereqDialogueId))
        {
            return false;
        }
        else
        {
            return true;
        }
    }
}
