// Stand-in for the VRTK toolkit's controller actions: a haptic pulse is recorded and printed.
using UnityEngine;

namespace VRTK
{
    public class VRTK_ControllerActions : MonoBehaviour
    {
        const ushort maxHapticVibration = 3999;

        // Stand-in record of the pulses asked for.
        public int lastPulseDuration, pulseCount;
        public ushort lastPulseStrength;

        // duration in frames, strength 0..3999 (higher is capped, as in VRTK).
        public void TriggerHapticPulse(int duration, ushort strength)
        {
            lastPulseDuration = duration;
            lastPulseStrength = strength <= maxHapticVibration ? strength : maxHapticVibration;
            pulseCount++;
            Loop.Print("haptic: " + gameObject.name + " pulse strength " + lastPulseStrength + " for " + duration + " frames");
        }
    }
}
