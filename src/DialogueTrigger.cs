/*
 * Starts its assigned dialogue through the scene's DialogueManager when called.
 */
using UnityEngine;

public class DialogueTrigger : MonoBehaviour {
    
    public Dialogue dialogue;

    public void TriggerDialogue() {
        FindObjectOfType<DialogueManager>().StartDialogue(dialogue);
    }

}
