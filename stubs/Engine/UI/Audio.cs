// Stand-in for Unity's AudioSource: plain data and events, nothing rendered/simulated.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        // No sound: remembers the clip last played.
        public AudioClip lastPlayed;

        public void PlayOneShot(AudioClip clip) { lastPlayed = clip; }
    }
}
