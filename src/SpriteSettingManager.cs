/// <summary>
/// The sprites the game's code shows, as the scene sets them.
/// </summary>
public class SpriteSettingManager : MonoSingleton<SpriteSettingManager>
{
    public tk2dSpriteData uiQueenEvolutionSprite;
    public tk2dSpriteData internetRequiredSprite;
    /// <summary>The co-op difficulty levels' sprites, from level 1.</summary>
    public tk2dSpriteData[] coopReptileLevelSpriteList;
    /// <summary>The custom creature parts' rarity sprites, by rarity, and the locked part sprites, by slot.</summary>
    public tk2dSpriteData[] customCreaturePartRaritySprites;
    public tk2dSpriteData[] lockedCustomCreatureBodyPartSprites;
    /// <summary>A part the player does not have yet, of no slot.</summary>
    public tk2dSpriteData lockedCustomCreatureBodyPartSprite;

    public tk2dSpriteData GetCustomCreaturePartRaritySprite(CustomCreaturePartSettings.Rarity rarity)
    {
        return customCreaturePartRaritySprites[(int)rarity];
    }

    public tk2dSpriteData GetLockedCustomCreatureBodyPartSprite(CustomCreaturePartSettings.Slot slot)
    {
        return lockedCustomCreatureBodyPartSprites[(int)slot];
    }
}
