/*
 * Holds fruit slot objects and a count, current, of filled slots, and spawns fruit prefabs into
 * empty slots. setFruit places each fruit through addFruit, which hands it the plot from setPlot
 * and this tree, so setPlot should be called first; removedNum, setNum and substractNum only
 * adjust the count.
 */
using UnityEngine;

public class TreeScript : MonoBehaviour, TreesScript
{

    public GameObject[] Fruits;
    public int current;

    public plot plotsc;
    public string effect;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void setPlot(plot plot) {
        this.plotsc = plot;
    }

    /// <summary>
    /// Swaps slot n with the last filled slot (current - 1), so the freed slot moves past the
    /// filled ones and slots below the new current stay filled, then decrements the count.
    /// </summary>
    public void removedNum(int n) {
        GameObject tmp = Fruits[n];
        Fruits[n] = Fruits[current - 1];
        Fruits[current - 1] = tmp;
        current--;
    }

    public void setNum(int n) {
        current = n;
    }

    public void substractNum(int n) {
        current -= n;
    }

    public void setFruit(string seed, int num) {
        // Walks indexes current to num - 1, and each fruit placed sets current to i + 1, so
        // current 1 with num 3 ends at 3.
        for (int i = current; i < num; i++) {
            Debug.Log(i);
            if (Fruits[i].transform.childCount == 0)
            {
                addFruit(seed, i);
                current = i + 1;
            }
            else {
                // When slot i is occupied, the fruit goes to the first childless slot among
                // indexes 0 to 4, so Fruits needs at least five entries.
                for (int k = 0; k < 5; k++)
                {
                    if (Fruits[k].transform.childCount == 0)
                    {
                        addFruit(seed, k);
                        current = i + 1;
                        break;
                    }
                }
            }
        }
    }

    void addFruit(string seed, int index) {
        var item = Instantiate(Library.LoadAsset("items/" + seed, typeof(GameObject)), Fruits[index].transform) as GameObject;
        item.transform.localPosition = new Vector3();
        var info = item.GetComponent<itemInfo>();
        info.room = "-1";
        info.id = "-1";
        info.fruit = true;
        FruitsScript fruitsc = item.AddComponent<FruitScript>();
        fruitsc.setTree(plotsc, this);
        fruitsc.Init(index);

        var effectObj = Instantiate(Library.LoadAsset("effects/" + effect, typeof(GameObject))) as GameObject;
        // The effect takes the fruit's x and y but keeps its own z.
        effectObj.transform.position = new Vector3(item.transform.position.x, item.transform.position.y, effectObj.transform.position.z);

        var r = item.GetComponentInChildren<Rigidbody2D>();
        if (r != null)
        {
            // A kinematic body is not moved by gravity, so the fruit stays in its slot.
            r.bodyType = RigidbodyType2D.Kinematic;
        }
    }

    void Update()
    {
        
    }
}
