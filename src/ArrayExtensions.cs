using System;

/// <summary>
/// Helpers over plain arrays.
/// </summary>
public static class ArrayExtensions
{
    public static bool Contains<T>(T[] array, T value)
    {
        return Array.IndexOf(array, value) >= 0;
    }
}
