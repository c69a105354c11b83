// Stand-in for Unity's UnityEngine.SocialPlatforms namespace: nothing in it is called; the type lets the `using` resolve.
namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform { }
}
