using System;
using UnityEngine;

/// <summary>
/// Any other pad, on the generic axes: buttons 0 to 3 jump, attack, dive and mine, button 5 dashes,
/// button 7 opens the menu.
/// </summary>
[Serializable]
public class ControllerInput_Other : ControllerInput
{
    public ControllerInput_Other()
    {
        moveHorizontalAxis = "Horizontal";
        moveVerticalAxis = "Vertical";
        cameraTurnAxis = "Other_RightStickX";
        cameraZoomAxis = "Other_RightStickY";

        jump = KeyCode.JoystickButton0;
        attack = KeyCode.JoystickButton1;
        dash = KeyCode.JoystickButton5;
        dive = KeyCode.JoystickButton2;
        mine = KeyCode.JoystickButton3;

        showMenu = KeyCode.JoystickButton7;
        confirm = KeyCode.JoystickButton0;
        previousMenu = KeyCode.JoystickButton2;
    }
}
