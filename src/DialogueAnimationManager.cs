using UnityEngine;

/// <summary>
/// Hook for dialogue-driven animations; no component type triggers anything yet.
/// </summary>
public class DialogueAnimationManager : MonoBehaviour
{
    public void HandleAnimation(DialogueComponent dc)
    {
        // Every type falls through to the empty default case.
        switch (dc.type)
        {
            default:
                break;

        }
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
