/*
 * Holds a public list of GameObjects that AddObjs appends to, duplicates allowed.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectCollector : MonoBehaviour {

    public List<GameObject> objs = new List<GameObject>();



    public void AddObjs(GameObject obj) {
        objs.Add(obj);
    }
}
