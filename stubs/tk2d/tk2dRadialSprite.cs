// Stand-in for 2D Toolkit's radial sprite: a sprite shown as a ring filled to a share, clockwise or counter-clockwise.
public class tk2dRadialSprite : tk2dBaseSprite
{
    public enum Direction
    {
        Clockwise,
        CounterClockwise
    }

    public float VisibleAmount;
    public Direction RotationDirection;
}
