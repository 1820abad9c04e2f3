// Stand-in for 2D Toolkit's tk2dTiledSprite: a sprite repeated over its dimensions; nothing is drawn.
public class tk2dTiledSprite : tk2dBaseSprite
{
}
