using System;
using Evmevan;

/// <summary>
/// A special boss of the co-op battles: its name's key and the path of its sprite's prefab under Resources.
/// </summary>
[Serializable]
public class SpecialMonsterData
{
    public string nameKey;
    public string monsterSpritePath;

    public string Name
    {
        get { return Language.Get(nameKey); }
    }
}
