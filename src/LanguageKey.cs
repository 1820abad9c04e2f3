using System;
using Evmevan;

/// <summary>
/// A text as data names it: its key in the Game sheet.
/// </summary>
[Serializable]
public class LanguageKey
{
    public string key;

    public string GetText()
    {
        return Language.Get(key);
    }
}
