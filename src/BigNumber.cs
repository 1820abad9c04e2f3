using System;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;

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

    public BigNumber(double value) : this(value, 0)
    {
    }

    public BigNumber(BigNumber value) : this(value.mantissa, value.exponent)
    {
    }

    private BigNumber(double mantissa, int exponent)
    {
        if (mantissa == 0d || double.IsNaN(mantissa) || double.IsInfinity(mantissa))
        {
            this.mantissa = 0d;
            this.exponent = 0;
            return;
        }
        int shift = (int)Math.Floor(Math.Log10(Math.Abs(mantissa)));
        // Rounded to 14 decimals, so that the last bits that doubles lose in sums (2.9 - 0.2 giving 2.6999...) do not
        // turn whole numbers into ones just below them.
        this.mantissa = Math.Round(shift < 0 ? mantissa * Math.Pow(10d, -shift) : mantissa / Math.Pow(10d, shift), 14);
        this.exponent = exponent + shift;
        if (Math.Abs(this.mantissa) >= 10d)
        {
            this.mantissa /= 10d;
            this.exponent++;
        }
    }

    public static implicit operator BigNumber(double value)
    {
        return new BigNumber(value);
    }

    public static explicit operator double(BigNumber value)
    {
        return value.mantissa * Math.Pow(10d, value.exponent);
    }

    /// <summary>value to the power of power, past double's range too.</summary>
    public static BigNumber Pow(double value, double power)
    {
        double log = power * Math.Log10(value);
        int exponent = (int)Math.Floor(log);
        return new BigNumber(Math.Pow(10d, log - exponent), exponent);
    }

    /// <summary>To the nearest whole number; a number too large to have a fraction stays as it is.</summary>
    public static BigNumber Round(BigNumber value)
    {
        return value.exponent >= SIGNIFICANT_DIGITS ? value : new BigNumber(Math.Round((double)value), 0);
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
        return new BigNumber(a.mantissa + b.mantissa / Math.Pow(10d, a.exponent - b.exponent), a.exponent);
    }

    public static BigNumber operator -(BigNumber a)
    {
        return new BigNumber(-a.mantissa, a.exponent);
    }

    public static BigNumber operator -(BigNumber a, BigNumber b)
    {
        return a + -b;
    }

    public static BigNumber operator *(BigNumber a, double b)
    {
        return new BigNumber(a.mantissa * b, a.exponent);
    }

    public static BigNumber operator *(BigNumber a, BigNumber b)
    {
        return new BigNumber(a.mantissa * b.mantissa, a.exponent + b.exponent);
    }

    public static BigNumber operator /(BigNumber a, BigNumber b)
    {
        return new BigNumber(a.mantissa / b.mantissa, a.exponent - b.exponent);
    }

    public static bool operator ==(BigNumber a, BigNumber b) { return Compare(a, b) == 0; }
    public static bool operator !=(BigNumber a, BigNumber b) { return Compare(a, b) != 0; }
    public static bool operator >(BigNumber a, BigNumber b) { return Compare(a, b) > 0; }
    public static bool operator <(BigNumber a, BigNumber b) { return Compare(a, b) < 0; }
    public static bool operator >=(BigNumber a, BigNumber b) { return Compare(a, b) >= 0; }
    public static bool operator <=(BigNumber a, BigNumber b) { return Compare(a, b) <= 0; }

    public override bool Equals(object other)
    {
        return other is BigNumber number && this == number;
    }

    public override int GetHashCode()
    {
        return mantissa.GetHashCode() ^ exponent;
    }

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

    /// <summary>Lets DOTween tween a BigNumber: the start value plus the change times the eased share played.</summary>
    public class TweenPlugin : ABSTweenPlugin<BigNumber, BigNumber, NoOptions>
    {
        public override BigNumber ConvertToStartValue(TweenerCore<BigNumber, BigNumber, NoOptions> t, BigNumber value)
        {
            return value;
        }

        public override void SetRelativeEndValue(TweenerCore<BigNumber, BigNumber, NoOptions> t)
        {
            t.endValue = t.startValue + t.endValue;
        }

        public override void SetChangeValue(TweenerCore<BigNumber, BigNumber, NoOptions> t)
        {
            t.changeValue = t.endValue - t.startValue;
        }

        public override float GetSpeedBasedDuration(NoOptions options, float unitsXSecond, BigNumber changeValue)
        {
            return (float)((double)changeValue / unitsXSecond);
        }

        public override void EvaluateAndApply(NoOptions options, Tween t, DOGetter<BigNumber> getter, DOSetter<BigNumber> setter, float fraction, BigNumber startValue, BigNumber changeValue)
        {
            setter(startValue + changeValue * fraction);
        }
    }
}
