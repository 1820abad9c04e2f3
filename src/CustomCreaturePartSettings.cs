using System;

/// <summary>
/// A part a custom creature is built from (a body, legs or a claw): its id, its sprite, the family a body belongs to
/// and the clip a claw plays.
/// </summary>
[Serializable]
public class CustomCreaturePartSettings
{
    public string id;
    public tk2dSpriteData sprite;
    public Creature.Family family;
    public tk2dSpriteAnimationClip animationClip;
}
