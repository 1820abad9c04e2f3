// Stand-in for 2D Toolkit's tk2dSprite: a plain sprite.
public class tk2dSprite : tk2dBaseSprite
{
}
