/// <summary>
/// The shop's part of the saved game: the VIP subscription, while it is active.
/// </summary>
public class ShopSaveData
{
    public SubscriptionSaveData VipData;
}
