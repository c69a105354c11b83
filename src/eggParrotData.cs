/*
 * Shows an egg growing through timed phases driven by JSON data. processData stores the data and
 * restarts checkState. checkState works out from pdate and pday which quarter of the period has
 * passed and spawns the matching phase prefab through SpawnIt. It then schedules itself with
 * Invoke for the next quarter boundary.
 */
using UnityEngine;
using System;

public class eggParrotData : MonoBehaviour, itemData<SimpleJSON.JSONNode>
{
    public string eggType = "parrotEgg";

    SimpleJSON.JSONNode data;

    public GameObject inner;

    public string current;

    public GameObject currentPhase;

    // Start is called before the first frame update
    void Start()
    {
        
    }


    public void processData(SimpleJSON.JSONNode newData)
    {
        Debug.Log("processed data");
        data = newData;


        // Cancels any pending checkState, so new data never leave two schedules running.
        CancelInvoke();
        checkState();
    }


    public void checkState()
    {
        Debug.Log("state is " + data["pdate"]);
        if (data["pdate"] != null)
        {
            // Current Unix time in seconds minus pdate, so pdate is read as seconds since the
            // epoch.
            double diff = (System.DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds / 1000 - data["pdate"];

            // Defaults to 86400 s, one day, when pday is absent.
            int period = data["pday"] == null ? 86400 : data["pday"].AsInt;

            // With period 86400 each quarter is 21600 s, so a diff of 30000 lands in phase1.
            if (diff < period / 4)
            {
                SpawnIt("phase0");
                current = "phase0";
            }
            else if (diff < period * 2 / 4)
            {
                SpawnIt("phase1");
                current = "phase1";
            }
            else if (diff < period * 3 / 4)
            {
                SpawnIt("phase2");
                current = "phase2";
            }
            else if (diff < period)
            {
                SpawnIt("phase3");
                current = "phase3";
            }
            else
            {
                SpawnIt("final");
                current = "final";
            }

            // Seconds to the next quarter boundary: for diff 30000, 30000 % 21600 = 8400, so the
            // next check is in 13200 s. Checks keep being scheduled after "final" too.
            int nexttime = (period / 4) - ((int)diff % (period / 4));
            Debug.Log("checking next state in " + nexttime + " s");
            this.Invoke("checkState", nexttime);
        }
    }

    public void SpawnIt(string stage)
    {
        Debug.Log("spawning egg " + stage);
        // On repeated checks current already matches, so the same phase is not respawned and no
        // dust puff plays. checkState sets current only after this call returns.
        if (current == stage)
            return;
        foreach (Transform layer in inner.transform)
            Destroy(layer.gameObject);

        // Loads the prefab from itemsData/<eggType>/<stage>; the local transform is then reset so
        // the phase sits at inner's origin.
        var phase = Instantiate(Library.LoadAsset("itemsData/" + eggType +"/" + stage, typeof(GameObject)), inner.transform) as GameObject;

        phase.transform.localPosition = new Vector3(0, 0, 0);
        phase.transform.localRotation = new Quaternion();
        phase.transform.localScale = new Vector3(1, 1, 1);

        MainFunctions.spawnEffect("DustDirtyPoof", phase.transform.position);

        currentPhase = phase;
    }
    

    // Update is called once per frame
    void Update()
    {
        
    }
    

}
