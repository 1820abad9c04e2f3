/*
 * Plain data holder for a short key, a new flag and a set count.
 */
using UnityEngine;

public class CreatureSetData
{
    public string shortKey;
    public bool isNew;
    public int noOfSet;
}
