using System;

/// <summary>
/// Number formats of the game's display.
/// </summary>
public static class NumberUtils
{
    private static readonly string[] SUFFIXES = { "", "K", "M", "B", "T" };

    /// <summary>Whole numbers below 1000; above, up to three figures with K, M, B, T and then aa, ab... for each
    /// thousandfold. For example 1234567 gives "1.23M".</summary>
    public static string ToGameDisplayString(this double value)
    {
        if (Math.Abs(value) < 1000d)
        {
            return FloorShown(value).ToString("0");
        }
        int thousands = (int)Math.Floor(Math.Log10(Math.Abs(value)) / 3d);
        double shown = FloorShown(value / Math.Pow(1000d, thousands) * 100d) / 100d;
        return shown.ToString("0.##") + GetSuffix(thousands);
    }

    /// <summary>As for a double, past double's range too; roundToNearest rounds a number below 1000 to the nearest
    /// whole one instead of down, as amounts given to the player show.</summary>
    public static string ToGameDisplayString(this BigNumber value, bool roundToNearest = false)
    {
        if (value.exponent < 3)
        {
            double small = value.mantissa * Math.Pow(10d, value.exponent);
            return (roundToNearest ? Math.Round(small) : small).ToGameDisplayString();
        }
        double shown = FloorShown(value.mantissa * Math.Pow(10d, value.exponent % 3) * 100d) / 100d;
        return shown.ToString("0.##") + GetSuffix(value.exponent / 3);
    }

    /// <summary>Down to the whole number, once the last digits' rounding error is gone: 200.99999999999997 is 201.</summary>
    private static double FloorShown(double value)
    {
        return Math.Floor(Math.Round(value, 9));
    }

    private static string GetSuffix(int thousands)
    {
        if (thousands < SUFFIXES.Length)
        {
            return SUFFIXES[thousands];
        }
        int letters = thousands - SUFFIXES.Length;
        return ((char)('a' + letters / 26)).ToString() + (char)('a' + letters % 26);
    }
}
