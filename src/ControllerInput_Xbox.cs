using System;
using UnityEngine;

/// <summary>
/// An Xbox pad: A jumps, X attacks, RB dashes, B dives, Y drops a mine, Start opens the menu.
/// </summary>
[Serializable]
public class ControllerInput_Xbox : ControllerInput
{
    public ControllerInput_Xbox()
    {
        moveHorizontalAxis = "Xbox_LeftStickX";
        moveVerticalAxis = "Xbox_LeftStickY";
        cameraTurnAxis = "Xbox_RightStickX";
        cameraZoomAxis = "Xbox_RightStickY";

        jump = KeyCode.JoystickButton0;
        attack = KeyCode.JoystickButton2;
        dash = KeyCode.JoystickButton5;
        dive = KeyCode.JoystickButton1;
        mine = KeyCode.JoystickButton3;

        showMenu = KeyCode.JoystickButton7;
        confirm = KeyCode.JoystickButton0;
        previousMenu = KeyCode.JoystickButton1;
    }
}
