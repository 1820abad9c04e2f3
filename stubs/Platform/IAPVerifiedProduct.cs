// Stand-in for the billing bridge's verified purchase: the product and the receipt data that proves it.
public class IAPVerifiedProduct
{
    public string productId;
    public string[] validationData;
}
