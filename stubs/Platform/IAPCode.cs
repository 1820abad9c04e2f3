// Stand-in for the billing bridge's result codes.
public enum IAPCode
{
    SUCCESS,
    INTERNET_CONNECTION,
    PAYMENT_DECLINED,
    NOT_INITIALIZED
}
