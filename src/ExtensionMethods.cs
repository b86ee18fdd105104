/*
 * Adds GetChildren, which returns a new list of the direct child GameObjects of a GameObject, in
 * transform order.
 */
using UnityEngine;
using System.Collections.Generic;

internal static class ExtensionMethods
{
    public static List<GameObject> GetChildren(this GameObject go)
    {
        List<GameObject> children = new List<GameObject>();

        foreach (Transform tran in go.transform)
        {
            children.Add(tran.gameObject);
        }
        return children;
    }
}
