// Stand-in for 2D Toolkit's tk2dSlicedSprite: a sprite stretched to its dimensions, borders kept; nothing is drawn.
using UnityEngine;

public class tk2dSlicedSprite : tk2dBaseSprite
{
    /// <summary>Its width and height, in units.</summary>
    public Vector2 dimensions = new Vector2(100f, 100f);
}
