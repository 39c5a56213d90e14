/*
 * When the scene starts, fades in its default music and atmosphere. Each channel is switched only
 * if nothing is already playing on it or its override flag is set, so tracks carry across scenes.
 */
using UnityEngine;

public class SceneDefaultMusic : MonoBehaviour
{
    public string defaultMusic;
    public string defaultAtmosphere;

    public bool overrideMusic;
    public bool overrideAtmosphere;

    // Start is called before the first frame update
    void Start()
    {
        if (!SceneController.instance.BGMController.isPlaying || overrideMusic)
        {
            SceneController.instance.FadeAndLoadBGM(defaultMusic);
        }

        if (!SceneController.instance.BGAController.isPlaying || overrideAtmosphere)
        {
            SceneController.instance.FadeAndLoadBGA(defaultAtmosphere);
        }
    }
}
