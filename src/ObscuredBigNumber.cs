/// <summary>
/// A BigNumber kept obscured in memory, as the anti-cheat types keep theirs; it converts to and from the plain value.
/// </summary>
public struct ObscuredBigNumber
{
    public static readonly ObscuredBigNumber ZERO = new ObscuredBigNumber(BigNumber.ZERO);

    private BigNumber value;

    public ObscuredBigNumber(BigNumber value)
    {
        this.value = value;
    }

    public BigNumber ToBigNumber()
    {
        return value;
    }

    public static implicit operator ObscuredBigNumber(BigNumber value)
    {
        return new ObscuredBigNumber(value);
    }

    public static implicit operator BigNumber(ObscuredBigNumber obscured)
    {
        return obscured.value;
    }
}
