using System;

/// <summary>
/// A number past the range of the built-in types, as the game counts gold and damage.
/// </summary>
[Serializable]
public struct BigNumber
{
}
