// Stand-in for the billing bridge's store product: its id and the price the store shows for it.
public class IAPProduct
{
    public string m_id;
    public string m_formattedPrice;
}
