/*
 * Component storing ring layouts, one Parts per ring, plus a HitCounter value.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class PresetPattern : MonoBehaviour
{

    public List<Parts> RingList = new List<Parts>();
    public int HitCounter;
}
