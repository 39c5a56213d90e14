/*
 * Base for assets whose subclasses define Reset to restore their state.
 */
using UnityEngine;

public abstract class ResettableScriptableObject : ScriptableObject
{
    public abstract void Reset();
}
