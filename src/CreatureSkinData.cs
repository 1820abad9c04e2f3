using System;

/// <summary>
/// One skin a creature can wear, found by its name.
/// </summary>
[Serializable]
public class CreatureSkinData
{
    public string name;
    public tk2dSpriteData unlockedSpriteData;
    public string animationClipName = string.Empty;
}
