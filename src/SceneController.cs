using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The controller that outlives scene loads: the player's data, the music, atmosphere and sound
/// effect sources, and the static fields that carry state from one scene to the next.
/// </summary>
public class SceneController : MonoBehaviour
{
    public static SceneController instance;

    // Carried from scene to scene
    public static int mapCurrentIndex;
    public static string riddlePackCurrentId = "";
    public static List<string> levelStartingCompounds = new List<string>();
    public static string levelDialoguesResourceName = "";
    public static int levelStartingPatience;

    public PlayerData playerData;
    public bool disableLevelPrereqs;

    public AudioSource BGMController;
    public AudioSource BGAController;
    public AudioSource SFXController;

    private string previousSceneName;
    private Dictionary<AudioSource, Coroutine> fades = new Dictionary<AudioSource, Coroutine>();
    private Dictionary<AudioSource, float> fadeVolumes = new Dictionary<AudioSource, float>();

    void Awake()
    {
        // The copy that a newly loaded scene brings destroys itself and leaves the first in place.
        if (instance != null && instance != this) {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);

        // LoadPlayer returns null when there is no save or it can't be read.
        playerData = SaveSystem.LoadPlayer();
        if (playerData == null) {
            playerData = new PlayerData();
        }

        // Volumes as OptionsManager keeps them; unset, the inspector's volume stays.
        if (PlayerPrefs.HasKey("MusicVolume")) {
            BGMController.volume = PlayerPrefs.GetFloat("MusicVolume");
        }
        if (PlayerPrefs.HasKey("SfxVolume")) {
            SFXController.volume = PlayerPrefs.GetFloat("SfxVolume");
            BGAController.volume = PlayerPrefs.GetFloat("SfxVolume");
        }
    }

    // An empty or unknown name fades the source out and leaves it stopped.
    public void FadeAndLoadBGM(string musicName, float seconds = 0.5f)
    {
        FadeAndLoad(BGMController, CoreHelpers.LoadBGMOrNone(musicName), seconds);
    }

    public void FadeAndLoadBGA(string atmosphereName, float seconds = 0.5f)
    {
        FadeAndLoad(BGAController, CoreHelpers.LoadBGAOrNone(atmosphereName), seconds);
    }

    public void PlaySoundEffect(string soundEffectName)
    {
        SFXController.PlayOneShot(CoreHelpers.LoadAudioOrNone(soundEffectName));
    }

    private void FadeAndLoad(AudioSource source, AudioClip clip, float seconds)
    {
        // A fade still running is cut short, and its volume is the one to come back to.
        if (fades.ContainsKey(source)) {
            StopCoroutine(fades[source]);
            source.volume = fadeVolumes[source];
        }
        fadeVolumes[source] = source.volume;
        fades[source] = StartCoroutine(Fade(source, clip, seconds));
    }

    // Half the time fading out, half fading back in to the volume it had.
    private IEnumerator Fade(AudioSource source, AudioClip clip, float seconds)
    {
        float volume = fadeVolumes[source];
        for (float t = 0; t < seconds / 2; t += Time.deltaTime) {
            yield return null;
            source.volume = volume * (1 - t / (seconds / 2));
        }
        source.Stop();
        source.clip = clip;
        if (clip != null) {
            source.Play();
        }
        for (float t = 0; t < seconds / 2; t += Time.deltaTime) {
            yield return null;
            source.volume = volume * t / (seconds / 2);
        }
        source.volume = volume;
        fades.Remove(source);
    }

    /// <summary>
    /// Remembers the active scene as the previous one and loads the named one a frame later, so
    /// that the static fields set right before the call are in place.
    /// </summary>
    public void FadeAndLoadScene(string sceneName)
    {
        previousSceneName = SceneManager.GetActiveScene().name;
        StartCoroutine(LoadSceneNextFrame(sceneName));
    }

    private IEnumerator LoadSceneNextFrame(string sceneName)
    {
        yield return null;
        SceneManager.LoadScene(sceneName);
    }

    public void ReturnToPreviousScene()
    {
        FadeAndLoadScene(previousSceneName);
    }
}
