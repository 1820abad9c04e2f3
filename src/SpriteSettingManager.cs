/// <summary>
/// The sprites the game's code shows, as the scene sets them.
/// </summary>
public class SpriteSettingManager : MonoSingleton<SpriteSettingManager>
{
    public tk2dSpriteData uiQueenEvolutionSprite;
    public tk2dSpriteData internetRequiredSprite;
}
