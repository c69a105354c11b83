/*
 * Supplies the walk, run and idle animation names set on this component through the three
 * ClothesPropreties getters.
 */
using UnityEngine;
public class clothesProp : MonoBehaviour,ClothesPropreties
{
    public string walkanim;
    public string runanim;
    public string idleanim;
    // Use this for initialization
    void Start()
    {

    }

    public string WalkAnim()
    {
        return walkanim;
    }

    public string IdleAnim()
    {
        return idleanim;
    }

    public string RunAnim()
    {
        return runanim;
    }

    void Update()
    {

    }
}
