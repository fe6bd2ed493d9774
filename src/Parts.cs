/*
 * Serializable settings for one ring: rotation type, rotation duration and slot array.
 */
using System;

[Serializable]
public class Parts
{
    public Parts()
    {
    }

    public int rotationDuration;

    public int rotationType;
    public int[] partArray;
}
