/// <summary>
/// Holds an event code and a not-for-sale flag, both set by the constructor.
/// </summary>
public class SkinCache
{
    public string eventCode;
    public bool isNotForSale;

    public SkinCache(string eventCode, bool isNotForSale)
    {
        this.eventCode = eventCode;
        this.isNotForSale = isNotForSale;
    }
}
