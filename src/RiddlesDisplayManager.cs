/*
 * Shows the levels of one riddle pack at a time as tiles under riddleHolder. Opening a pack first
 * clears whatever is shown. If the pack is already recorded as open in the static
 * SceneController.riddlePackCurrentId, opening it again toggles it shut instead. Each tile gets
 * the pack's locked state, and a locked pack also shows its unlock text.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class RiddlesDisplayManager : MonoBehaviour
{
    public GameObject levelTilePrefab;
    public GameObject riddleHolder;

    public GameObject riddleLockedHolder;
    public TextMeshProUGUI riddleLockedText;

    public GameObject emptyText;
    public RiddleBook currentOpenRiddleBook;
    private SceneController sceneController;

    public Image OpenBookColour;
    public Image OpenBookDarkerColour;
    public Color ShadeMultiplier;
    
    // Start is called before the first frame update
    void Start()
    {
        sceneController = FindObjectOfType<SceneController>();
    }

    public void OpenRiddlePack(LevelPackage riddlePack, RiddleBook riddleBook)
    {
        // Clearing first keeps tiles from two packs from piling up and closes the previous book.
        // Returning early below therefore leaves nothing open.
        CloseRiddlePack(riddleBook);
        if (SceneController.riddlePackCurrentId == riddlePack.packageId)
        {
            SceneController.riddlePackCurrentId = "";
            currentOpenRiddleBook = null;
            return;
        }

        currentOpenRiddleBook = riddleBook;
        SceneController.riddlePackCurrentId = riddlePack.packageId;

        OpenBookColour.color = riddlePack.packColor;
        // Colour multiplication works per channel, so a shade of (0.5, 0.5, 0.5, 1) halves the
        // pack colour's RGB and keeps its alpha.
        OpenBookDarkerColour.color = riddlePack.packColor * ShadeMultiplier;

        foreach (LevelConfig levelConfig in riddlePack.levels)
        {
            GameObject levelTile = Instantiate(levelTilePrefab);
            LevelSelectTile script = levelTile.GetComponent<LevelSelectTile>();
            script.levelConfig = levelConfig;
            script.isLocked = riddlePack.IsPackLocked();
            script.UpdateTile();
            levelTile.transform.SetParent(riddleHolder.transform);
            // SetParent keeps the world position by default, so z is zeroed and the scale is reset
            // to 1 to lay the tile flat and unscaled in the holder.
            levelTile.transform.localPosition = new Vector3(levelTile.transform.localPosition.x, levelTile.transform.localPosition.y, 0);
            levelTile.transform.localScale = new Vector3(1, 1, 1);
        }

        if (riddlePack.IsPackLocked())
        {
            riddleLockedText.text = riddlePack.packageUnlockText;
            riddleLockedHolder.SetActive(true);
        }
        else
        {
            riddleLockedHolder.SetActive(false);
        }

        emptyText.SetActive(false);
        riddleHolder.SetActive(true);
    }

    public void CloseRiddlePack(RiddleBook riddleBook)
    {
        if (currentOpenRiddleBook != null)
        {
            currentOpenRiddleBook.CloseRiddleBook();
        }
        
        foreach (Transform tile in riddleHolder.transform)
        {
            // Destroy takes effect at the end of the frame, so the tiles are still children while
            // this loop runs over them.
            Destroy(tile.gameObject);
        }

        emptyText.SetActive(true);
        riddleHolder.SetActive(false);
        riddleLockedHolder.SetActive(false);
    }

    public void ReturnToMainMenu()
    {
        // Clearing the id means the next visit opens with no pack selected.
        SceneController.riddlePackCurrentId = "";
        sceneController.FadeAndLoadScene("MapMenu");
    }
}
