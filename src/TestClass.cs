/*
 * A serializable data holder that groups a string, an int array, a GameObject reference, a
 * position and a color.
 */
using UnityEngine;
[System.Serializable]
public class TestClass
{
    public string myString;
    public int[] myArray = new int[] { 2, 43, 12 };
    public GameObject go;
    public string go_id;
    public Vector3 somePosition;
    public Color color;
}
