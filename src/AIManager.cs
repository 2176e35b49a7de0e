using UnityEngine;

/// <summary>
/// Switches the hero AI on and its path gizmos in debug mode.
/// </summary>
public class AIManager : Singleton<AIManager> {
    /// <summary>
    /// Protected so the singleton base, not callers, makes the one instance.
    /// </summary>
    protected AIManager() { }

    public bool activateAI;
    public bool debugMode;
}
