using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine;

public enum DialogueTriggerType { OnSceneStart, OnCompoundCreate, OnPresentation, OnRatingEnd, OnPatienceChange, OnAddToBoard }

// None is what a component given without a type reads as.
public enum DialogueComponentType { None, Text, CharacterChange, Animation, SFX, MusicChange, Condition }

/// <summary>
/// A scripted dialogue: the event that fires it, its prerequisites and the components it plays.
/// A level's dialogues are a JSON array in Resources/Dialogues/&lt;level id&gt;.
/// </summary>
[System.Serializable]
public class Dialogue
{
    public DialogueTriggerType triggerType;
    public List<string> compoundTriggers = new List<string>();  // compound ids or "[trait]"
    public List<string> ratingTriggers = new List<string>();
    public int patienceTrigger;
    public int ratingResult;
    public string prereqPresentedCompoundIds = "";  // comma-separated
    // A bound that a file leaves out restricts nothing; patience can fall below zero.
    public int prereqPatienceMinimum = int.MinValue;
    public int prereqPatienceMaximum = int.MaxValue;
    public List<DialogueComponent> content = new List<DialogueComponent>();

    public static List<Dialogue> LoadDialoguesFromJsonResource(string resourceName)
    {
        string json = Resources.Load<TextAsset>("Dialogues/" + resourceName).text;
        return JsonConvert.DeserializeObject<List<Dialogue>>(json, new StringEnumConverter());
    }

    /// <summary>For a presented compound that no dialogue scripts: no stars. A new one each call.</summary>
    public static Dialogue GetDefaultPresentationDialogue()
    {
        return OneLine(DialogueTriggerType.OnPresentation, "Hmm... that isn't what I asked for.");
    }

    public static Dialogue GetDefaultRatingDialogue()
    {
        return OneLine(DialogueTriggerType.OnRatingEnd, "Thank you for your work.");
    }

    private static Dialogue OneLine(DialogueTriggerType triggerType, string text)
    {
        DialogueComponent line = new DialogueComponent();
        line.type = DialogueComponentType.Text;
        line.speakerName = "Customer";
        line.textContent = text;
        Dialogue dialogue = new Dialogue();
        dialogue.triggerType = triggerType;
        dialogue.content.Add(line);
        return dialogue;
    }
}

[System.Serializable]
public class DialogueComponent
{
    public DialogueComponentType type;
    public string speakerName = "";
    public string textContent = "";
    public string namePlateAlign = "";  // "Right", else left
    public string characterName = "";
    public string animationName = "";
    public string soundEffect = "";
    public string songName = "";
    public bool requirePlayerInput;
    public List<DialogueCondition> conditions = new List<DialogueCondition>();
    public List<DialogueComponent> subContent = new List<DialogueComponent>();
}

[System.Serializable]
public class DialogueCondition
{
    public enum DialogueConditionType { PassesLevels, PresentedCompoundIds, PatienceAmount }

    public DialogueConditionType type;
    public string levelIds = "";  // comma-separated
    public int ratingMinimum = int.MinValue;
    public int ratingMaximum = int.MaxValue;
    public string presentedCompoundIds = "";  // comma-separated
    public int patienceMinimum = int.MinValue;
    public int patienceMaximum = int.MaxValue;
}
