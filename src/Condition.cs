/*
 * Declares a serializable callback type that takes a float and returns a bool.
 */
using UnityEngine;

[System.Serializable]
public class Condition : SerializableCallback<float, bool> {
}
