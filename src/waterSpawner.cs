using UnityEngine;

public class waterSpawner : MonoBehaviour
{

    private bool active = false;
    // Colliders inside the trigger; drops stop when the last one leaves.
    private int inside = 0;
    /// <summary>
    /// Starting at 1 makes the first drop spawn at once. The timer is not reset on exit, so
    /// re-entry resumes from its last value.
    /// </summary>
    private float timePassed = 1f;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // try spawn water
    private void OnTriggerEnter2D(Collider2D other)
    {
        inside++;
        if (!active)
        {
            active = true;
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (active && --inside == 0)
        {
            active = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (active)
        {
            timePassed += Time.deltaTime;

            // While something stays inside, one drop spawns every 0.5 s at this height.
            if (timePassed >= 0.5f)
            {
                Debug.Log("spawnin");
                PlayerScript.script.spawnWater(this.transform.position.y);
                timePassed = 0f;
            }
        }
    }
}
