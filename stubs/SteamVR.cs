// Stand-in for the SteamVR plugin (SteamVR_Controller, SteamVR_TrackedObject, Valve.VR types): device state is set by the host, haptics print.
using UnityEngine;
using Valve.VR;

namespace Valve.VR
{
    public enum EVRButtonId
    {
        k_EButton_System = 0,
        k_EButton_ApplicationMenu = 1,
        k_EButton_Grip = 2,
        k_EButton_Axis0 = 32,
        k_EButton_Axis1 = 33,
        k_EButton_Axis2 = 34,
        k_EButton_Axis3 = 35,
        k_EButton_Axis4 = 36,
        k_EButton_SteamVR_Touchpad = 32,
        k_EButton_SteamVR_Trigger = 33,
    }

    public struct VRControllerAxis_t
    {
        public float x, y;
    }

    public struct VRControllerState_t
    {
        public ulong ulButtonPressed;
        public VRControllerAxis_t rAxis1;
    }
}

public class SteamVR_Controller
{
    public class ButtonMask
    {
        public const ulong ApplicationMenu = 1ul << (int)EVRButtonId.k_EButton_ApplicationMenu;
    }

    public class Device
    {
        internal Vector3 position;
        internal Quaternion rotation;
        internal bool posed;
        internal float trigger;
        internal ulong held, prevHeld;

        public Device(uint i) { index = i; }

        public uint index { get; private set; }
        public float hairTriggerDelta = 0.1f;

        /// <summary>
        /// GetState fills in only the pressed buttons and the trigger's x on rAxis1 in this stub.
        /// In the SteamVR struct there are also the touched buttons, a packet number and the other
        /// axes, which here stay zero or are absent.
        /// </summary>
        public VRControllerState_t GetState()
        {
            VRControllerState_t state = new VRControllerState_t { ulButtonPressed = held };
            state.rAxis1.x = trigger;
            return state;
        }

        public bool GetPressDown(ulong buttonMask) { return (held & buttonMask) != 0 && (prevHeld & buttonMask) == 0; }

        public void TriggerHapticPulse(ushort durationMicroSec = 500, EVRButtonId buttonId = EVRButtonId.k_EButton_SteamVR_Touchpad)
        {
            Loop.Print("haptic: device " + index + " pulse " + durationMicroSec + " us");
        }
    }

    static Device[] devices = new Device[16];

    // An index outside 0..15 (such as -1, no device) throws, as in SteamVR.
    public static Device Input(int deviceIndex)
    {
        return devices[deviceIndex] ?? (devices[deviceIndex] = new Device((uint)deviceIndex));
    }

    // Host side: the input script sets each device's state before a frame.
    public static void SetPose(int i, Vector3 pos, Quaternion rot) { Device d = Input(i); d.position = pos; d.rotation = rot; d.posed = true; }
    public static void SetTrigger(int i, float v) { Input(i).trigger = v; }
    public static void SetMenu(int i, bool held)
    {
        Device d = Input(i);
        d.held = held ? d.held | ButtonMask.ApplicationMenu : d.held & ~ButtonMask.ApplicationMenu;
    }

    internal static void EndFrame()
    {
        foreach (Device d in devices) if (d != null) d.prevHeld = d.held;
    }

    internal static void ResetAll() { devices = new Device[16]; }
}

public class SteamVR_TrackedObject : MonoBehaviour
{
    public enum EIndex { None = -1, Hmd = 0, Device1, Device2, Device3, Device4, Device5, Device6, Device7, Device8, Device9, Device10, Device11, Device12, Device13, Device14, Device15 }

    public EIndex index;

    void Update()
    {
        if (index == EIndex.None) return;
        SteamVR_Controller.Device device = SteamVR_Controller.Input((int)index);
        if (!device.posed) return;
        // The pose is relative to the parent, the play area.
        transform.localPosition = device.position;
        transform.localRotation = device.rotation;
    }
}
