/*
 * Keeps four separate rows of scenery (blocks, grass, banners and stairs) growing to the right as
 * the camera moves. Each frame, a row gets a new piece when the right edge of the camera view has
 * passed the x position of that row's latest piece. The new piece is a randomly chosen prefab,
 * loaded through Library.LoadAsset, instantiated and placed directly after the latest one. Each
 * row chains off its own last-spawned field, so all four must be assigned before the first Update.
 * Start publishes the running instance in the static mainScript.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class MainScript : MonoBehaviour
{
    public static MainScript mainScript;
    /// <summary>
    /// Entries are prefab name suffixes picked uniformly by index, so repeated values weight the
    /// draw: 1 fills four of eight slots, giving block1 a 50% chance per spawn.
    /// </summary>
    private List<int> Blocks = new List<int>() { 1, 1, 1, 1, 5, 4, 2, 6 };
    private List<int> GrassArr = new List<int>() { 0 };
    private List<int> Banners = new List<int>() { 0 };
    private List<int> Stairs = new List<int>() { 0 };

    public GameObject lastSpawned;
    public GameObject lastGrassSpawned;
    public GameObject lastBannerSpawned;
    public GameObject lastStairsSpawned;

    // Start is called before the first frame update
    void Start()
    {
        mainScript = this;
    }

    /// <summary>
    /// orthographicSize * width / height is half the view width in world units, and adding the
    /// camera x gives the view's right edge. For example, size 5 on a 1920x1080 screen is about
    /// 8.89 units, so with the camera at x = 10 the edge is 18.89. Each row gains at most one piece
    /// per call, so a large camera jump is caught up over several frames.
    /// </summary>
    public void spawnNext()
    {
        // change block
        if (Camera.main.orthographicSize * Screen.width / Screen.height + Camera.main.transform.position.x > lastSpawned.transform.position.x)
        {
            // The int overload of Random.Range excludes its maximum, so the index runs from 0 to
            // Count - 1.
            GameObject newBlock = Instantiate(Library.LoadAsset("block" + Blocks[Random.Range(0, Blocks.Count)], typeof(GameObject))) as GameObject;
            // The new piece starts at the previous piece's x plus the width of that piece's first
            // child renderer bounds, minus 0.005, so neighbours overlap by that much. y and z are
            // copied unchanged.
            newBlock.transform.position = new Vector3(lastSpawned.transform.position.x + lastSpawned.GetComponentInChildren<Renderer>().bounds.size.x - (5f / 1000f),
                lastSpawned.transform.position.y, lastSpawned.transform.position.z);
            // Moving lastSpawned forward makes the next check compare against the new piece, so
            // the row keeps growing until its latest piece lies past the view edge.
            lastSpawned = newBlock;
        }

        if (Camera.main.orthographicSize * Screen.width / Screen.height + Camera.main.transform.position.x > lastGrassSpawned.transform.position.x)
        {
            // new grass
            GameObject newGrass = Instantiate(Library.LoadAsset("grass" + GrassArr[Random.Range(0, GrassArr.Count)], typeof(GameObject))) as GameObject;
            // Same placement rule as the block row, chained off the last grass piece.
            newGrass.transform.position = new Vector3(lastGrassSpawned.transform.position.x + lastGrassSpawned.GetComponentInChildren<Renderer>().bounds.size.x - (5f / 1000f),
                lastGrassSpawned.transform.position.y, lastGrassSpawned.transform.position.z);
            lastGrassSpawned = newGrass;
        }

        if (Camera.main.orthographicSize * Screen.width / Screen.height + Camera.main.transform.position.x > lastBannerSpawned.transform.position.x)
        {
            // new banner
            GameObject newBanner = Instantiate(Library.LoadAsset("banner" + Banners[Random.Range(0, Banners.Count)], typeof(GameObject))) as GameObject;
            // Same placement rule, chained off the last banner.
            newBanner.transform.position = new Vector3(lastBannerSpawned.transform.position.x + lastBannerSpawned.GetComponentInChildren<Renderer>().bounds.size.x - (5f / 1000f),
                lastBannerSpawned.transform.position.y, lastBannerSpawned.transform.position.z);
            lastBannerSpawned = newBanner;
        }

        if (Camera.main.orthographicSize * Screen.width / Screen.height + Camera.main.transform.position.x > lastStairsSpawned.transform.position.x)
        {
            // new stairs
            GameObject newStairs = Instantiate(Library.LoadAsset("Stairs" + Stairs[Random.Range(0, Stairs.Count)], typeof(GameObject))) as GameObject;
            // Same placement rule, chained off the last stairs piece.
            newStairs.transform.position = new Vector3(lastStairsSpawned.transform.position.x + lastStairsSpawned.GetComponentInChildren<Renderer>().bounds.size.x - (5f / 1000f),
                lastStairsSpawned.transform.position.y, lastStairsSpawned.transform.position.z);
            lastStairsSpawned = newStairs;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Spawning runs once per rendered frame, so how quickly a row catches up depends on frame
        // rate.
        spawnNext();
    }
}
