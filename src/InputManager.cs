using UnityEngine;

/// <summary>
/// Stores all input types, and takes over input handling.
/// </summary>
public class InputManager : Singleton<InputManager> {

    public enum E_ControllerType { PS4, Xbox, Keyboard, Other }
    public E_ControllerType controllerType;
    private InputType _currentInput;
    public HeroControls heroInput;

    [Header("Hero Settings")]
    public ControllerInput_PS4 psController;
    public ControllerInput_Xbox xboxController;
    public KeyboardInput keyboard;
    public ControllerInput_Other otherController;
    private GameObject heroCanvas;
    private GameObject tv;
    private GameObject heroUI;
    // Inverted X Axis helps when flipping the camera to show back of character.
    internal bool invertedXAxis;
    protected InputManager() { }

    void Start () {
        // GameObject.Find only finds active objects, so the TV has to be active in the scene when
        // it is looked up, and it is hidden only after its reference is stored.
        heroCanvas = GameObject.Find("Canvas(Heros render texture)");
        tv = GameObject.Find("Tv");
        tv.SetActive(false);
        heroUI = GameObject.Find("HeroUI");
        UpdateInputType();
    }

    void LateUpdate()
    {
        // Any other state reads no scheme input, but the debug keys below still work.
        switch (GameManager.Instance.heroGamestate)
        {
            case GameManager.E_State.Menu:
                _currentInput.CheckMenuInput();
                break;

            case GameManager.E_State.Gameplay:
                _currentInput.CheckHeroInput();
                break;
        }

        if(Input.GetKeyDown(KeyCode.I))
        {
            controllerType++;
            // Only PS4, Xbox and Keyboard are reached. Stepping past Keyboard lands on Other,
            // which is greater than Keyboard and so wraps to PS4.
            if(controllerType > InputManager.E_ControllerType.Keyboard)
            {
                controllerType = InputManager.E_ControllerType.PS4;
            }
            print(controllerType);
            UpdateInputType();
        }
        if (Input.GetKeyDown(KeyCode.N))
        {
            if(heroCanvas.activeSelf)
            {
                heroCanvas.SetActive(false);
                heroUI.SetActive(false);
            } else
            {
                heroUI.SetActive(true);
                heroCanvas.SetActive(true);
            }
        }
        if(Input.GetKeyDown(KeyCode.B))
        {
            // The choice depends on the canvas, not on the UI itself: B hides the UI while the
            // canvas is shown and shows it while the canvas is hidden.
            if (heroCanvas.activeSelf)
            {
                heroUI.SetActive(false);
            }
            else
            {
                heroUI.SetActive(true);
            }
        }
        if (Input.GetKeyDown(KeyCode.M))
        {
            if (tv.activeSelf)
            {
                tv.SetActive(false);
            }
            else
            {
                tv.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Simply to update the inspector so you can see if the proper input/controls are updating.
    /// </summary>
    void OnValidate()
    {
        // Runs when inspector values change, so heroInput shows the chosen scheme's keys before
        // play.
        UpdateInputType();
    }

    void UpdateInputType()
    {
        switch(controllerType)
        {
            case E_ControllerType.PS4:
                _currentInput = psController;
                break;

            case E_ControllerType.Xbox:
                _currentInput = xboxController;
                break;

            case E_ControllerType.Keyboard:
                _currentInput = keyboard;
                break;

            case E_ControllerType.Other:
                _currentInput = otherController;
                break;
        }

        // Runs after the switch so the newly selected scheme writes its key names into heroInput
        // through the ref.
        _currentInput.UpdateKeyNames(ref heroInput);
    }
}
