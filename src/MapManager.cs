/*
 * Drives the map screen as a carousel over the stores array that wraps past either end. It shows
 * the current store's image and name with its neighbours' symbols, and greys out the view when
 * that store has no menu. On leaving, the index is kept in a static on SceneController, and Start
 * restores it when the map loads again. It also opens and closes the current store's menu, and
 * opens web links and a mail draft.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Networking;

public class MapManager : MonoBehaviour
{
    public enum TransitionType { Left, Right, Center }
    public Store[] stores;
    public GameObject[] menus;

    public int currentIndex;
    public Image storeImage;
    public Image storeSymbolLeft;
    public Image storeSymbolRight;
    public TextMeshProUGUI storeNamePlate;

    public GameObject GreyOutPanel;

    void Start()
    {
        TransitionToStore(SceneController.mapCurrentIndex, true);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void TransitionToStore(TransitionType transition)
    {
        switch(transition)
        {
            case TransitionType.Left:
                TransitionToStore(currentIndex - 1, false);
                break;
            case TransitionType.Right:
                TransitionToStore(currentIndex + 1, false);
                break;
            case TransitionType.Center:
            default:
                TransitionToStore(currentIndex, true);
                break;
        }
    }

    public void TransitionToStore(int indexChange)
    {
        TransitionToStore(currentIndex + indexChange, false);
    }

    public void TransitionToStore(int index, bool isStarting)
    {
        // Adding the length before the modulo keeps the result non-negative: with 5 stores, index
        // -1 gives (-1+5)%5 = 4 and index 5 gives 0. This holds for any index no lower than minus
        // the length.
        currentIndex = (index + stores.Length) % stores.Length;

        Store currentStore = stores[currentIndex];
        Store leftStore = stores[(currentIndex - 1 + stores.Length) % stores.Length];
        Store rightStore = stores[(currentIndex + 1 + stores.Length) % stores.Length];

        storeImage.sprite = currentStore.storeSprite;
        storeSymbolLeft.sprite = leftStore.storeSymbol;
        storeSymbolRight.sprite = rightStore.storeSymbol;
        storeNamePlate.text = currentStore.storeName;

        // menus is read with the same index as stores, so it needs an entry for every store. A
        // null entry marks a store with no menu: the panel greys it out and OpenCurrentMenu does
        // nothing.
        if (menus[currentIndex])
        {
            GreyOutPanel.SetActive(false);
        }
        else
        {
            GreyOutPanel.SetActive(true);
        }
        
    }

    public void OpenCurrentMenu()
    {
        if (menus[currentIndex] != null)
        {
            menus[currentIndex].SetActive(true);
        }
    }

    public void CloseCurrentMenu()
    {
        if (menus[currentIndex] != null)
        {
            menus[currentIndex].SetActive(false);
        }
    }

    public void NavigateToScene(string sceneName)
    {
        SceneController.mapCurrentIndex = currentIndex;
        FindObjectOfType<SceneController>().FadeAndLoadScene(sceneName);
    }

    public void OpenWebLink(string url)
    {
        Application.OpenURL(url);
    }

    public void SendEmail()
    {
        var mailTo = "ixlatrogames@gmail.com";
        var subject = MyEscapeURL("Question about Artificers");
        var url = "mailto:" + mailTo + "?subject=" + subject;
        Application.OpenURL(url);
    }

    string MyEscapeURL(string url)
    {
        // EscapeURL writes spaces as '+', which a mailto link does not read as a space, so they
        // are turned into %20.
        return UnityWebRequest.EscapeURL(url).Replace("+", "%20");
    }
}
