// Stand-in for 2D Toolkit's tk2dUILayoutItem: one layout in a layout container, with the object it lays out.
using System;
using UnityEngine;

[Serializable]
public class tk2dUILayoutItem
{
    public GameObject gameObj;
}
