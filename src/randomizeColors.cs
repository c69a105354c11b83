/*
 * Gives each listed sprite a random hue at saturation 0.66 and full brightness, and makes each
 * listed particle system emit a burst of 3 to 9 particles.
 */
using UnityEngine;

public class randomizeColors : MonoBehaviour
{
    public SpriteRenderer[] objs;
    public ParticleSystem[] sys;

    void Start()
    {
    }

    public void emitIt(){
        foreach(var sys_ in sys){
            sys_.Emit(UnityEngine.Random.Range(3,10));
        }
    }

    public void randomize()
    {
        foreach(var sprite in objs){
            Debug.Log("before: "+sprite.color);
            sprite.color = Color.HSVToRGB(UnityEngine.Random.Range(0,360)/360f, 0.66f, 1f);
            Debug.Log("after: "+sprite.color);
        }
    }

    void Update()
    {

    }
}
