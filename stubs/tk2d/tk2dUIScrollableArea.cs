// Stand-in for 2D Toolkit's tk2dUIScrollableArea: keeps the length of the content it scrolls over; nothing is drawn.
using UnityEngine;

public class tk2dUIScrollableArea : MonoBehaviour
{
    [SerializeField]
    private float contentLength;

    public float ContentLength
    {
        get { return contentLength; }
        set { contentLength = value; }
    }
}
