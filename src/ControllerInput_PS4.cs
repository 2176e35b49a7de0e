using System;
using UnityEngine;

/// <summary>
/// A PS4 pad: Cross jumps, Square attacks, R1 dashes, Circle dives, Triangle drops a mine,
/// Options opens the menu.
/// </summary>
[Serializable]
public class ControllerInput_PS4 : ControllerInput
{
    public ControllerInput_PS4()
    {
        moveHorizontalAxis = "PS4_LeftStickX";
        moveVerticalAxis = "PS4_LeftStickY";
        cameraTurnAxis = "PS4_RightStickX";
        cameraZoomAxis = "PS4_RightStickY";

        jump = KeyCode.JoystickButton1;
        attack = KeyCode.JoystickButton0;
        dash = KeyCode.JoystickButton5;
        dive = KeyCode.JoystickButton2;
        mine = KeyCode.JoystickButton3;

        showMenu = KeyCode.JoystickButton9;
        confirm = KeyCode.JoystickButton1;
        previousMenu = KeyCode.JoystickButton2;
    }
}
