// Stand-in for the Unity engine's Animator: the state last played lasts a clip length, then none; parameters are only stored.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal int hash;

        public bool IsName(string name) { return Animator.StringToHash(name) == hash; }
    }

    public class Animator : Behaviour
    {
        // How long a played state lasts.
        public float clipLength = 1f;

        int state;
        float started;
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();

        // CRC32 of the UTF-8 name, as Unity hashes state and parameter names.
        public static int StringToHash(string name)
        {
            uint c = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name))
            {
                c ^= b;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? (c >> 1) ^ 0xEDB88320u : c >> 1;
            }
            return (int)~c;
        }

        // NegativeInfinity keeps a state that is already playing at its time, as in Unity; otherwise it starts at normalizedTime.
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            bool running = GetCurrentAnimatorStateInfo(0).hash == stateNameHash && stateNameHash != 0;
            if (float.IsNegativeInfinity(normalizedTime) && running) return;
            state = stateNameHash;
            started = Time.time - (float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime) * clipLength;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimatorStateInfo info = new AnimatorStateInfo();
            if (state != 0 && Time.time - started < clipLength)
            {
                info.hash = state;
            }
            return info;
        }

        // Triggers are bools that nothing consumes here; GetBool reads them as in Unity.
        public void SetTrigger(int id) { bools[id] = true; }

        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { bools[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { bool b; return bools.TryGetValue(id, out b) && b; }

        public void SetFloat(int id, float value) { floats[id] = value; }
    }
}
