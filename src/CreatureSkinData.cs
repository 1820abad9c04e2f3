using System;

/// <summary>
/// One skin a creature can wear, found by its name.
/// </summary>
[Serializable]
public class CreatureSkinData
{
    public string name;
    public tk2dSpriteData unlockedSpriteData;
    public tk2dSpriteData upgradeThumbnail;
    public string animationClipName = string.Empty;
}
