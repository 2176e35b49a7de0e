/*
 * CheckHeroInput drives the hero and CheckMenuInput drives the active menu, and both read the axes
 * named by the subclass. If an axis name is unknown, both report it through InputError and do
 * nothing that frame. For the hero, the left stick becomes a camera-relative direction for the
 * hero and its dash detector, the right stick turns and zooms the camera, and the buttons trigger
 * actions. UpdateKeyNames copies the same bindings into HeroControls.
 */
using System;
using UnityEngine;

/// <summary>
/// Gamepad input: the sticks through Input.GetAxis and the buttons as joystick KeyCodes, driving the
/// same hero and menu calls as KeyboardInput. The pad types differ only in their axes and buttons.
/// </summary>
[Serializable]
public abstract class ControllerInput : InputType
{
    [Header("Axes")]
    public string moveHorizontalAxis;
    public string moveVerticalAxis;
    public string cameraTurnAxis;
    public string cameraZoomAxis;
    [Tooltip("Stick values closer to zero than this are ignored")]
    public float deadZone = 0.2f;

    [Header("Gameplay Controls")]
    public KeyCode jump;
    public KeyCode attack;
    public KeyCode dash;
    public KeyCode dive;
    public KeyCode mine;

    [Header("Menu Controls")]
    public KeyCode showMenu;
    public KeyCode confirm;
    public KeyCode previousMenu;

    // The stick moves the menu selection once per push past the dead zone.
    private bool menuStickHeld;

    public override void CheckHeroInput()
    {
        float horizontal, vertical, cameraTurn, cameraZoom;
        // Input.GetAxis throws ArgumentException for an axis name that is not set up in the Input
        // Manager.
        try
        {
            horizontal = Input.GetAxis(moveHorizontalAxis);
            vertical = Input.GetAxis(moveVerticalAxis);
            cameraTurn = Input.GetAxis(cameraTurnAxis);
            cameraZoom = Input.GetAxis(cameraZoomAxis);
        }
        catch (ArgumentException)
        {
            InputError(this);
            return;
        }

        Vector3 movingDirection = new Vector3(horizontal, 0, vertical);
        // The dead zone tests the combined stick vector, not each axis: (0.1, 0.15) has a
        // magnitude of about 0.18 and is dropped, while (0.15, 0.15), at about 0.21, passes.
        if (movingDirection.magnitude < deadZone)
            movingDirection = Vector3.zero;

        // Same as the keyboard: left and right swap while the camera shows the character's back.
        if (InputManager.Instance.invertedXAxis)
            movingDirection.x = -movingDirection.x;

        // A diagonal push can reach a magnitude of about 1.41, so the vector is capped at 1;
        // smaller pushes keep their length, and Move scales speed by it.
        if (movingDirection.magnitude > 1)
            movingDirection = movingDirection.normalized;

        // Rotating by the camera's yaw makes stick-up move away from the camera: with the camera
        // turned 90 degrees, (0, 0, 1) becomes (1, 0, 0).
        movingDirection = Quaternion.AngleAxis(GameManager.Instance._heroCamera.transform.rotation.eulerAngles.y, Vector3.up) * movingDirection;

        Hero hero = GameManager.Instance.hero;
        hero.Move(movingDirection);
        hero.dashDetector.Move(movingDirection);
        hero.movingDirection = movingDirection;
        if (movingDirection.magnitude > 0)
            hero.facingDirection = movingDirection;

        // Turning and zooming repeat every frame the right stick is held past the dead zone.
        if (cameraTurn < -deadZone)
            GameManager.Instance._heroCameraStand.RotateLeft();
        if (cameraTurn > deadZone)
            GameManager.Instance._heroCameraStand.RotateRight();
        if (cameraZoom > deadZone)
            GameManager.Instance._heroCameraStand.ZoomIn();
        if (cameraZoom < -deadZone)
            GameManager.Instance._heroCameraStand.ZoomOut();

        // GetKeyDown is true only on the press frame, so the frames after it go to ExtendJump
        // instead of another TryJump.
        if (Input.GetKeyDown(jump))
            hero.TryJump();
        else if (Input.GetKey(jump))
            hero.jump.ExtendJump(hero);

        // While grabbed, jump and the menu button are still read here, but attack, dash, dive and
        // mine are skipped.
        if (hero.currentState != Hero.E_State.Grabbed)
        {
            // GetKey is false on the release frame, so the charge ends through the GetKeyUp
            // branch.
            if (Input.GetKey(attack))
                hero.ChargeAttack();
            else if (Input.GetKeyUp(attack))
                hero.StopAttack();

            if (Input.GetKeyDown(dash))
                hero.Dash();
            if (Input.GetKeyDown(dive))
                hero.Dive();
            if (Input.GetKeyDown(mine))
                hero.Mine();
        }

        if (Input.GetKeyDown(showMenu))
            GameManager.Instance.heroPauseMenu.ToggleMenu();
    }

    public override void CheckMenuInput()
    {
        if (GameManager.Instance.activeMenu == null)
        {
            Debug.LogWarning("Trying to use menu when no menu is active!");
            return;
        }

        float vertical;
        try
        {
            vertical = Input.GetAxis(moveVerticalAxis);
        }
        catch (ArgumentException)
        {
            InputError(this);
            return;
        }

        if (Input.GetKeyDown(confirm))
            GameManager.Instance.activeMenu.ConfirmSelection();
        if (Input.GetKeyDown(previousMenu))
            GameManager.Instance.activeMenu.ToggleMenu();
        if (Input.GetKeyDown(showMenu))
            GameManager.Instance.heroPauseMenu.ToggleMenu();

        // Stick up selects the previous entry and down the next, as W and S do.
        if (Mathf.Abs(vertical) < deadZone)
        {
            menuStickHeld = false;
        }
        else if (!menuStickHeld)
        {
            // The flag is set before selecting, so the stick must fall back inside the dead zone
            // before it can select again.
            menuStickHeld = true;
            if (vertical > 0)
                GameManager.Instance.activeMenu.SelectPrevious();
            else
                GameManager.Instance.activeMenu.SelectNext();
        }
    }

    public override void UpdateKeyNames(ref HeroControls heroControls)
    {
        heroControls.moveHorizontal = moveHorizontalAxis;
        heroControls.moveZ = moveVerticalAxis;
        heroControls.jump = jump;
        heroControls.attack = attack;
        heroControls.dash = dash;
        heroControls.dive = dive;

        heroControls.cameraZoom = cameraZoomAxis;
        heroControls.cameraTurnHorizontal = cameraTurnAxis;

        heroControls.showMenu = showMenu;
        heroControls.confirm = confirm;
        heroControls.previousMenu = previousMenu;
        // Both menu directions name the same vertical axis because its sign gives the direction.
        heroControls.nextMenuObject = moveVerticalAxis;
        heroControls.previousMenuObject = moveVerticalAxis;
    }
}
