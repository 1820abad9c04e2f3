/// <summary>
/// A pack of gems sold for real money.
/// </summary>
public class GemShopItem : ShopItem
{
}
