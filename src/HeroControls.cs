using System;
using UnityEngine;

/// <summary>
/// The hero's current controls, filled by the selected InputType for anything showing them.
/// </summary>
[Serializable]
public struct HeroControls
{
    public string moveHorizontal;
    public string moveZ;
    public KeyCode jump;
    public KeyCode attack;
    public KeyCode dash;
    public KeyCode dive;

    public string cameraZoom;
    public string cameraTurnHorizontal;

    public KeyCode showMenu;
    public KeyCode confirm;
    public KeyCode previousMenu;
    public string nextMenuObject;
    public string previousMenuObject;
}
