using System;

/// <summary>
/// Inspector hint on a string field: it holds an asset path relative to a preset folder. Nothing reads it at run time.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class PathAttribute : Attribute
{
    public enum PresetPath
    {
        Resources
    }

    public PathAttribute(PresetPath presetPath)
    {
    }
}
