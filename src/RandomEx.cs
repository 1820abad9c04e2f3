using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Random picks over the engine's Random.
/// </summary>
public static class RandomEx
{
    public static T Choice<T>(this IList<T> items)
    {
        return items[Random.Range(0, items.Count)];
    }

    /// <summary>True with a chance of chance in outOf.</summary>
    public static bool Chance(int chance, int outOf)
    {
        return Random.Range(0, outOf) < chance;
    }

    /// <summary>Picks one item with a chance in proportion to its weight; items of weight 0 are never picked.</summary>
    public static T WeightedChoice<T>(IList<T> items, int[] weights)
    {
        int total = 0;
        for (int i = 0; i < weights.Length; i++)
        {
            total += weights[i];
        }

        int roll = Random.Range(0, total);
        for (int i = 0; i < weights.Length; i++)
        {
            roll -= weights[i];
            if (roll < 0)
            {
                return items[i];
            }
        }
        return items[items.Count - 1];
    }

    /// <summary>True or false, even odds.</summary>
    public static bool SplitChance()
    {
        return Random.Range(0, 2) == 0;
    }

    /// <summary>The items in a random order, in a new array.</summary>
    public static T[] Shuffle<T>(T[] items)
    {
        T[] shuffled = (T[])items.Clone();
        for (int i = shuffled.Length - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            T item = shuffled[i];
            shuffled[i] = shuffled[j];
            shuffled[j] = item;
        }
        return shuffled;
    }
}
