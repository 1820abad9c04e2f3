using System;

/// <summary>
/// A sprite as the scene data names it: its collection and its name in that collection.
/// </summary>
[Serializable]
public class tk2dSpriteData
{
    public tk2dSpriteCollectionData Collection;
    public string SpriteName;
}
