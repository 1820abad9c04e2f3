using System;
using System.Collections.Generic;

/// <summary>
/// Helpers over plain arrays and lists.
/// </summary>
public static class ArrayExtensions
{
    public static bool Contains<T>(this T[] array, T value)
    {
        return Array.IndexOf(array, value) >= 0;
    }

    public static bool HasIndex<T>(this IList<T> list, int index)
    {
        return index >= 0 && index < list.Count;
    }
}
