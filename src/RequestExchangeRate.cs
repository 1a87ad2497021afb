/*
 * Request body for the exchange-rate call, carrying both currency names as given.
 */
using Priberen.MobileFramework;

public class RequestExchangeRate : PMFNetRequestData
{
    public string CurrencyFrom;
    public string CurrencyTo;
}
