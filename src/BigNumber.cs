using System;

/// <summary>
/// A number past the range of the built-in types, as the game counts gold and damage: a mantissa from 1 to 10 (or
/// 0) times ten to the power of exponent.
/// </summary>
[Serializable]
public struct BigNumber
{
    public static readonly BigNumber ZERO = new BigNumber(0d, 0);
    public static readonly BigNumber ONE = new BigNumber(1d, 0);

    // Past this many powers of ten, the smaller of two numbers no longer shows in their sum.
    private const int SIGNIFICANT_DIGITS = 17;

    public double mantissa;
    public int exponent;

    private BigNumber(double mantissa, int exponent)
    {
        if (mantissa == 0d || double.IsNaN(mantissa) || double.IsInfinity(mantissa))
        {
            this.mantissa = 0d;
            this.exponent = 0;
            return;
        }
        int shift = (int)Math.Floor(Math.Log10(Math.Abs(mantissa)));
        this.mantissa = mantissa / Math.Pow(10d, shift);
        this.exponent = exponent + shift;
        if (Math.Abs(this.mantissa) >= 10d)
        {
            this.mantissa /= 10d;
            this.exponent++;
        }
    }

    public static BigNumber Max(BigNumber a, BigNumber b)
    {
        return a >= b ? a : b;
    }

    public static BigNumber Min(BigNumber a, BigNumber b)
    {
        return a <= b ? a : b;
    }

    public static BigNumber operator +(BigNumber a, BigNumber b)
    {
        if (a.mantissa == 0d || b.exponent > a.exponent)
        {
            BigNumber larger = b;
            b = a;
            a = larger;
        }
        if (b.mantissa == 0d || a.exponent - b.exponent > SIGNIFICANT_DIGITS)
        {
            return a;
        }
        return new BigNumber(a.mantissa + b.mantissa * Math.Pow(10d, b.exponent - a.exponent), a.exponent);
    }

    public static BigNumber operator -(BigNumber a)
    {
        return new BigNumber(-a.mantissa, a.exponent);
    }

    public static BigNumber operator -(BigNumber a, BigNumber b)
    {
        return a + -b;
    }

    public static BigNumber operator *(BigNumber a, float b)
    {
        return new BigNumber(a.mantissa * b, a.exponent);
    }

    public static bool operator >(BigNumber a, BigNumber b) { return Compare(a, b) > 0; }
    public static bool operator <(BigNumber a, BigNumber b) { return Compare(a, b) < 0; }
    public static bool operator >=(BigNumber a, BigNumber b) { return Compare(a, b) >= 0; }
    public static bool operator <=(BigNumber a, BigNumber b) { return Compare(a, b) <= 0; }

    private static int Compare(BigNumber a, BigNumber b)
    {
        // Against zero or a number of the other sign, the mantissas' signs decide.
        if (a.mantissa == 0d || b.mantissa == 0d || Math.Sign(a.mantissa) != Math.Sign(b.mantissa))
        {
            return a.mantissa.CompareTo(b.mantissa);
        }
        if (a.exponent != b.exponent)
        {
            return a.exponent.CompareTo(b.exponent) * Math.Sign(a.mantissa);
        }
        return a.mantissa.CompareTo(b.mantissa);
    }
}
