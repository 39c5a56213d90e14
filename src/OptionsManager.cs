/*
 * Wires up the options window. Its buttons open and close it through the animator's "open" flag,
 * save player data, save and return to the previous scene, or swap the window for the log window.
 * The sliders start from the current audio source volumes. Their update methods push new values
 * back to those sources and store them in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsManager : MonoBehaviour
{
    public Button optionsButton;
    public Button exitButton;
    public Button saveButton;
    public Button saveAndExitButton;
    public Animator optionsWindowAnimator;

    public Button logButton;
    public Button logExitButton;
    public GameObject logWindow;

    public Slider SfxSlider;
    public Slider MusicSlider;

    private void Start()
    {
        optionsButton.onClick.AddListener(OpenOptionsWindow);
        exitButton.onClick.AddListener(CloseOptionsWindow);
        saveButton.onClick.AddListener(Save);
        saveAndExitButton.onClick.AddListener(SaveAndExit);
        // The options window closes before the log opens, so the two are never shown together.
        logButton.onClick.AddListener(() => { CloseOptionsWindow(); logWindow.SetActive(true); });
        logExitButton.onClick.AddListener(() => { logWindow.SetActive(false); });

        SfxSlider.value = SceneController.instance.SFXController.volume;
        MusicSlider.value = SceneController.instance.BGMController.volume;
    }

    private void OpenOptionsWindow()
    {
        optionsWindowAnimator.SetBool("open", true);
    }

    private void CloseOptionsWindow()
    {
        optionsWindowAnimator.SetBool("open", false);
    }

    public void Save()
    {
        SaveSystem.SavePlayerData(SceneController.instance.playerData);
        CloseOptionsWindow();
    }

    public void SaveAndExit()
    {
        SaveSystem.SavePlayerData(SceneController.instance.playerData);
        SceneController.instance.ReturnToPreviousScene();
    }

    public void UpdateSfxVolume()
    {
        float volume = SfxSlider.value;
        SceneController.instance.SFXController.volume = volume;
        // The SFX slider sets both the sound effect and atmosphere sources, so atmosphere has no
        // slider of its own.
        SceneController.instance.BGAController.volume = volume;
        PlayerPrefs.SetFloat("SfxVolume", volume);
    }

    public void UpdateMusicVolume()
    {
        float volume = MusicSlider.value;
        SceneController.instance.BGMController.volume = volume;
        PlayerPrefs.SetFloat("MusicVolume", volume);
    }
}
