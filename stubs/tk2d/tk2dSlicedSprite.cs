// Stand-in for 2D Toolkit's tk2dSlicedSprite: a sprite stretched to its dimensions, borders kept; nothing is drawn.
public class tk2dSlicedSprite : tk2dBaseSprite
{
}
