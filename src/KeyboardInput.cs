/*
 * Keyboard scheme. CheckHeroInput turns held keys into a camera-relative move vector for the hero.
 * It also drives camera turn and zoom, jump, attack, dash, dive, mine and the pause menu.
 * CheckMenuInput drives the active menu. UpdateKeyNames publishes the bindings to HeroControls.
 * InputManager calls only one of the two check methods per frame, which is why menu keys can share
 * keys with gameplay.
 */
using System;
using UnityEngine;

[Serializable]
public class KeyboardInput : InputType {


    [Header("Gameplay Controls")]
    public KeyCode moveForward = KeyCode.W;
    public KeyCode moveBack = KeyCode.S;
    public KeyCode moveLeft = KeyCode.A;
    public KeyCode moveRight = KeyCode.D;

    public KeyCode jump = KeyCode.Space;
    public KeyCode attack = KeyCode.J;
    public KeyCode dash = KeyCode.K;
    public KeyCode dive = KeyCode.L;
    public KeyCode mine = KeyCode.M;

    [Header("Camera Controls")]
    public KeyCode cameraZoomIn = KeyCode.UpArrow;
    public KeyCode cameraZoomOut = KeyCode.DownArrow;
    public KeyCode cameraTurnLeft = KeyCode.LeftArrow;
    public KeyCode cameraTurnRight = KeyCode.RightArrow;

    [Header("Menu Controls")]
    public KeyCode showMenu = KeyCode.P;
    public KeyCode confirm = KeyCode.Space;
    /// <summary>
    /// A, S, W and Space are also movement or jump keys. They act as menu keys only while the Menu
    /// state routes input to CheckMenuInput.
    /// </summary>
    public KeyCode previousMenu = KeyCode.A;
    public KeyCode nextMenuObject = KeyCode.S;
    public KeyCode previousMenuObject = KeyCode.W;

    public override void CheckHeroInput()
    {
        // Built on the input plane first; opposite keys held together cancel to zero.
        Vector3 movingDirection = Vector3.zero;

        if (Input.GetKey(moveForward))
            movingDirection += Vector3.forward;

        if (Input.GetKey(moveBack))
            movingDirection -= Vector3.forward;

        // Swaps the signs of left and right.
        if (InputManager.Instance.invertedXAxis)
        {
            if (Input.GetKey(moveLeft))
                movingDirection += Vector3.right;

            if (Input.GetKey(moveRight))
                movingDirection -= Vector3.right;
        }
        else
        {
            if (Input.GetKey(moveLeft))
                movingDirection -= Vector3.right;

            if (Input.GetKey(moveRight))
                movingDirection += Vector3.right;
        }

        // Diagonals are capped at length 1: W+D gives (1,0,1) with magnitude ≈1.414, which becomes
        // ≈(0.707,0,0.707).
        if (movingDirection.magnitude > 1)
            movingDirection = movingDirection.normalized;

        // Rotates about world up by the camera's yaw, so forward follows the camera. At a yaw of
        // 90, forward (0,0,1) becomes (1,0,0).
        movingDirection = Quaternion.AngleAxis(GameManager.Instance._heroCamera.transform.rotation.eulerAngles.y, Vector3.up) * movingDirection;

        // The hero, its dash detector and movingDirection all receive the same vector, zero
        // included.
        GameManager.Instance.hero.Move(movingDirection);
        GameManager.Instance.hero.dashDetector.Move(movingDirection);
        GameManager.Instance.hero.movingDirection = movingDirection;
        // The facing direction is updated only while moving, so the hero keeps its last facing
        // when no key is held.
        if (movingDirection.magnitude > 0)
            GameManager.Instance.hero.facingDirection = movingDirection;

        if (Input.GetKey(cameraTurnLeft))
        {
            GameManager.Instance._heroCameraStand.RotateLeft();
        }

        if (Input.GetKey(cameraTurnRight))
        {
            GameManager.Instance._heroCameraStand.RotateRight();
        }

        if (Input.GetKey(cameraZoomIn))
        {
            GameManager.Instance._heroCameraStand.ZoomIn();
        }

        if (Input.GetKey(cameraZoomOut))
        {
            GameManager.Instance._heroCameraStand.ZoomOut();
        }

        // The press frame only tries a jump. Each later frame the key is held extends it.
        if (Input.GetKeyDown(jump))
        {
            GameManager.Instance.hero.TryJump();
        }
        else if (Input.GetKey(jump))
        {
            GameManager.Instance.hero.jump.ExtendJump(GameManager.Instance.hero);
        }

        // While grabbed, attack, dash, dive and mine are ignored. Movement, camera, jump and the
        // menu still work.
        if (GameManager.Instance.hero.currentState != Hero.E_State.Grabbed)
        {
            if (Input.GetKey(attack))
            {
                GameManager.Instance.hero.ChargeAttack();
            }
            else if (Input.GetKeyUp(attack))
            {
                GameManager.Instance.hero.StopAttack();
            }

            if (Input.GetKeyDown(dash))
            {
                GameManager.Instance.hero.Dash();
            }
            if (Input.GetKeyDown(dive))
            {
                GameManager.Instance.hero.Dive();
            }
            if (Input.GetKeyDown(mine))
            {
                GameManager.Instance.hero.Mine();
            }
        }

        if (Input.GetKeyDown(showMenu))
        {
            GameManager.Instance.heroPauseMenu.ToggleMenu();
        }
    }

    public override void CheckMenuInput()
    {
        // InputManager calls this every frame in the Menu state, so a null activeMenu logs this
        // warning every frame.
        if (GameManager.Instance.activeMenu != null)
        {
            if (Input.GetKeyDown(confirm))
            {
                GameManager.Instance.activeMenu.ConfirmSelection();
            }
            if (Input.GetKeyDown(previousMenu))
            {
                // The back key toggles the active menu itself rather than stepping to another
                // menu.
                GameManager.Instance.activeMenu.ToggleMenu();
            }
            // The checks are independent, so several menu actions can fire in the same frame.
            if (Input.GetKeyDown(showMenu))
            {
                GameManager.Instance.heroPauseMenu.ToggleMenu();
            }
            if (Input.GetKeyDown(previousMenuObject))
            {
                GameManager.Instance.activeMenu.SelectPrevious();
            }
            if (Input.GetKeyDown(nextMenuObject))
            {
                GameManager.Instance.activeMenu.SelectNext();
            }
        }
        else
        {
            Debug.LogWarning("Trying to use menu when no menu is active!");
        }
    }

    /// <summary>
    /// Only one key per axis is stored as a string: moveRight for moveHorizontal, moveForward for
    /// moveZ, cameraZoomIn and cameraTurnLeft for the camera.
    /// </summary>
    public override void UpdateKeyNames(ref HeroControls heroControls)
    {
        // ToString gives the enum name, for example "D" or "W", which InputType.StringToKeyCode
        // can parse back. Button bindings are copied as KeyCode values.
        heroControls.moveHorizontal = moveRight.ToString();
        heroControls.moveZ = moveForward.ToString();
        heroControls.jump = jump;
        heroControls.attack = attack;
        heroControls.dash = dash;
        heroControls.dive = dive;

        heroControls.cameraZoom = cameraZoomIn.ToString();
        heroControls.cameraTurnHorizontal = cameraTurnLeft.ToString();

        heroControls.showMenu = showMenu;
        heroControls.confirm = confirm;
        heroControls.previousMenu = previousMenu;
        heroControls.nextMenuObject = nextMenuObject.ToString();
        heroControls.previousMenuObject = previousMenuObject.ToString();
    }
}
