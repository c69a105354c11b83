using UnityEngine;

public class parrotCode : MonoBehaviour
{
    public ParticleSystem notes;
    public string animMaybe = "whitebirdwhine";
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void spawnNote(){
        // Emits 1 to 3 notes, since the upper bound is left out.
        notes.Emit(Random.Range(1,4));
    }

    public void maybeChangeAnim(){
        // Random.Range(1,3) gives 1 or 2, so the crossfade happens half the time.
        if(Random.Range(1,3) == 2){
            GetComponent<Animator>().CrossFade(animMaybe, 0.2f);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
