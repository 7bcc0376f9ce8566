// Stand-in for the Unity engine: the Animator's parameters and the clips of its controller, and the
// clip assets. No animation is evaluated. The engine itself is not rebuilt.
using System.Collections.Concurrent;

namespace UnityEngine
{
    /// <summary>
    /// Parameters are kept by the hash of their name. A trigger is a bool that stays set until
    /// ResetTrigger; the parameters may be set from a timer thread.
    /// </summary>
    public class Animator : Behaviour
    {
        private readonly ConcurrentDictionary<int, object> mParameters = new ConcurrentDictionary<int, object>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        /// <summary>
        /// The state the last CrossFade went to.
        /// </summary>
        public string crossFadedState { get; private set; }

        /// <summary>
        /// FNV-1a of the name: the same name always gives the same number.
        /// </summary>
        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (char c in name)
                hash = (hash ^ c) * 16777619;
            return (int)hash;
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset)
        {
            crossFadedState = stateName;
        }

        public void SetFloat(int id, float value) { mParameters[id] = value; }
        public void SetBool(int id, bool value) { mParameters[id] = value; }
        public void SetInteger(int id, int value) { mParameters[id] = value; }
        public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
        public void SetTrigger(int id) { mParameters[id] = true; }
        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { mParameters[id] = false; }

        public float GetFloat(string name) { return get<float>(name); }
        public bool GetBool(string name) { return get<bool>(name); }
        public int GetInteger(string name) { return get<int>(name); }

        private T get<T>(string name)
        {
            object value;
            return mParameters.TryGetValue(StringToHash(name), out value) && value is T ? (T)value : default(T);
        }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; }
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public class AudioClip : Object
    {
    }
}
