/*
 * On each enable, shows the unspent reputation: stars earned over all levels minus the costs of
 * owned items.
 */
using UnityEngine;
using TMPro;

public class MapStoreManager : MonoBehaviour
{
    public TextMeshProUGUI numberOfStars;

    private void OnEnable()
    {
        numberOfStars.text = (SceneController.instance.playerData.GetTotalReputation() - SceneController.instance.playerData.GetSpentReputation()).ToString();
    }
}
