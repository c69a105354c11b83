/*
 * Adds a List extension that removes the element at an index and returns it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class ExtensionMethods
{
    public static T removeAndReturn<T>(this List<T> list, int at)
    {
        var returned = list[at];
        list.RemoveAt(at);
        return returned;
    }
}
