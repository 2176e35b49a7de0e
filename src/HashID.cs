/*
 * Converts Animator parameter and state names to integer hashes and stores them in static fields,
 * so Animator calls can pass an int instead of hashing a string each time.
 */
using UnityEngine;

public class HashID : MonoBehaviour
{
    /// <summary>
    /// Each field stays 0 until Start runs, which needs this component on an active object in a
    /// loaded scene, so reads made earlier get 0 instead of a hash.
    /// </summary>
    public static int Hero_moveSpeed;
    public static int Hero_dive;
    public static int Hero_knockBack;
    public static int Hero_Grounded;
    public static int Hero_jump_trigger;
    public static int Dash;
    public static int Slash;
    public static int Fall;
    public static int AirKnockBack;
    public static int DoubleJump;
    public static int ChargeSlash;
    public static int ChargeSlashCharge;
    public static int Grapped;
    public static int Teleport;
    public static int Empty;
    public static int Up_Taunt;
    public static int Left_Taunt;
    public static int Right_Taunt;
    public static int Down_Taunt;
    public static int TriggerAxis;
    /// <summary>
    /// Some fields differ from the strings they hash: AirKnockBack hashes "Air knock back" and
    /// Up_Taunt hashes "UpTaunt". The string, not the field name, must match the Animator.
    /// </summary>
    void Start()
    {
        Hero_moveSpeed = Animator.StringToHash("Hero_moveSpeed");
        Hero_knockBack = Animator.StringToHash("Hero_knockBack");
        Hero_dive = Animator.StringToHash("Hero_dive");
        Hero_Grounded = Animator.StringToHash("Hero_Grounded");
        Hero_jump_trigger = Animator.StringToHash("Hero_jump_trigger");
        Dash = Animator.StringToHash("Dash");
        Slash = Animator.StringToHash("Slash");
        Fall = Animator.StringToHash("Fall");
        AirKnockBack = Animator.StringToHash("Air knock back");
        DoubleJump = Animator.StringToHash("Double Jump");
        ChargeSlash = Animator.StringToHash("ChargeSlash");
        ChargeSlashCharge = Animator.StringToHash("ChargeSlashCharge");
        Grapped = Animator.StringToHash("Grapped");
        Empty = Animator.StringToHash("Empty");
        Teleport = Animator.StringToHash("Teleport");
        Up_Taunt = Animator.StringToHash("UpTaunt");
        Down_Taunt = Animator.StringToHash("DownTaunt");
        Left_Taunt = Animator.StringToHash("LeftTaunt");
        Right_Taunt = Animator.StringToHash("RightTaunt");
        TriggerAxis = Animator.StringToHash("TriggerAxis");
    }
}
