using System;

/// <summary>
/// A part a custom creature is built from (a body, legs or a claw): its id and its sprite.
/// </summary>
[Serializable]
public class CustomCreaturePartSettings
{
    public string id;
    public tk2dSpriteData sprite;
}
