// Stand-in for 2D Toolkit's tk2dUIProgressBar: keeps how full the bar is, from 0 to 1; no bar is drawn.
using UnityEngine;

public class tk2dUIProgressBar : MonoBehaviour
{
    [SerializeField]
    private float percent;

    public float Value
    {
        get { return percent; }
        set { percent = Mathf.Clamp01(value); }
    }
}
