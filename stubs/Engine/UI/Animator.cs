// Stand-in for Unity's Animator and AnimatorStateInfo: plain data and events, nothing rendered/simulated.
// The Animator remembers the state last asked for and the parameters set; no animation plays.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public string lastState;
        public Dictionary<string, float> floats;

        public void Play(string stateName) { lastState = stateName; }

        public void CrossFade(string stateName, float normalizedTransitionDuration) { lastState = stateName; }

        public void SetFloat(string name, float value)
        {
            // A new dictionary each time, so a clone made by Instantiate never shares it.
            floats = floats == null ? new Dictionary<string, float>() : new Dictionary<string, float>(floats);
            floats[name] = value;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(lastState); }
    }

    // The current state by name; normalizedTime stays 0 since nothing plays.
    public struct AnimatorStateInfo
    {
        string name;
        public float normalizedTime;

        internal AnimatorStateInfo(string name) { this.name = name; normalizedTime = 0f; }

        public bool IsName(string name) { return name == this.name; }
    }
}
