// Stand-in for Unity's Animator and AnimatorStateInfo: plain data and events, nothing rendered/simulated.
// The Animator remembers the state last asked for and the parameters set; no animation plays.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public string lastState;
        public Dictionary<string, float> floats;
        // The current clip's length in seconds and the part of it played, as a host gives them.
        public float clipLength, clipPlayed;

        public void Play(string stateName) { lastState = stateName; }

        public void CrossFade(string stateName, float normalizedTransitionDuration) { lastState = stateName; }

        public void SetFloat(string name, float value)
        {
            // A new dictionary each time, so a clone made by Instantiate never shares it.
            floats = floats == null ? new Dictionary<string, float>() : new Dictionary<string, float>(floats);
            floats[name] = value;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(lastState, clipLength, clipPlayed); }
    }

    // The current state by name, with the clip's length and played part the Animator was given (0 unless set).
    public struct AnimatorStateInfo
    {
        string name;
        public float normalizedTime;
        public float length;

        internal AnimatorStateInfo(string name, float length, float normalizedTime) { this.name = name; this.length = length; this.normalizedTime = normalizedTime; }

        public bool IsName(string name) { return name == this.name; }
    }
}
