/*
 * Static Resources loaders. The sprite loaders swap a missing sprite for a fixed fallback sprite,
 * while the audio loaders return Resources.Load's result directly, which is null for a missing
 * clip.
 */
using UnityEngine;

class CoreHelpers
{
    /// <summary>
    /// The path is used as given. A missing sprite is replaced by "placeholder", which is itself
    /// null if that asset is absent.
    /// </summary>
    public static Sprite LoadSpriteOrPlaceholder(string resourceName)
    {
        Sprite sprite = Resources.Load<Sprite>(resourceName);
        if (sprite == null) {
            sprite = Resources.Load<Sprite>("placeholder");
        }
        return sprite;
    }

    /// <summary>
    /// Same as LoadSpriteOrPlaceholder with "Icons/" prefixed, so callers pass a bare compound id.
    /// </summary>
    public static Sprite LoadItemSpriteOrPlaceholder(string compoundId)
    {
        Sprite sprite = Resources.Load<Sprite>("Icons/" + compoundId);
        if (sprite == null) {
            sprite = Resources.Load<Sprite>("placeholder");
        }
        return sprite;
    }

    public static Sprite LoadTraitSpriteOrPlaceholder(string resourceName)
    {
        Sprite sprite = Resources.Load<Sprite>("Icons/Traits/" + resourceName);
        if (sprite == null) {
            sprite = Resources.Load<Sprite>("placeholder");
        }
        return sprite;
    }

    /// <summary>
    /// Falls back to the blank back image that ResetComboArea also uses for empty slots.
    /// </summary>
    public static Sprite LoadSpriteOrNone(string resourceName)
    {
        Sprite sprite = Resources.Load<Sprite>(resourceName);
        if (sprite == null) {
            sprite = Resources.Load<Sprite>("Characters/None_Back");
        }
        return sprite;
    }

    /// <summary>
    /// There is no fallback here; each audio variant only prefixes a different Audio subfolder.
    /// </summary>
    public static AudioClip LoadAudioOrNone(string audioClipName)
    {
        return Resources.Load<AudioClip>("Audio/" + audioClipName);
    }

    public static AudioClip LoadSfxOrNone(string sfxName)
    {
        return Resources.Load<AudioClip>("Audio/SFX/" + sfxName);
    }

    public static AudioClip LoadBGMOrNone(string musicName)
    {
        return Resources.Load<AudioClip>("Audio/Music/" + musicName);
    }

    public static AudioClip LoadBGAOrNone(string bgaName)
    {
        return Resources.Load<AudioClip>("Audio/Atmosphere/" + bgaName);
    }
}
