using System;
using UnityEngine;

/// <summary>
/// All input types should inherit from this class, and fill in functions to handle input.
/// </summary>
[Serializable]
public abstract class InputType {

    /// <summary>
    /// Used by joystick type controls to get error of incorrect controller placement/usage.
    /// </summary>
    internal void InputError(InputType file)
    {
        // Logs a warning only; input handling carries on afterwards.
        Debug.LogWarning("Input error in " + file.GetType().ToString() + ". Do you have controller settings set up and controller connected?");
    }

    internal KeyCode StringToKeyCode(string s)
    {
        // Enum.Parse throws if s does not name a KeyCode exactly, matching case.
        return (KeyCode)Enum.Parse(typeof(KeyCode), s);
    }

    /// <summary>
    /// Handle input to hero for in-game constrols/abilities.
    /// </summary>
    public abstract void CheckHeroInput();

    /// <summary>
    /// Handle menu inputs when menu is activated.
    /// </summary>
    public abstract void CheckMenuInput();

    /// <summary>
    /// Whenever input is changed, hero controls should be updated with new keys for anything using input elsewhere.
    /// </summary>
    public abstract void UpdateKeyNames(ref HeroControls heroControls);
}
