/*
 * Only holds an inspector-assigned RectTransform; Start and Update are empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class FishAreaScript : MonoBehaviour
{
    public RectTransform circle;
    
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
