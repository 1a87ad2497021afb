/*
 * Supplies exchange rates between two currencies and caches each rate the server returns. A cached
 * pair answers at once in either direction, with the rate inverted when read backwards. Otherwise
 * a getExchangeRate request is sent, and the callback receives its success flag and the rate.
 */
using Priberen.MobileFramework;
using System;
using System.Collections.Generic;

public static class ExchangeRates
{
    public const string ExchangeRateRequest = "getExchangeRate";
    /// <summary>
    /// Cache of fetched pairs, searched linearly; a pair and its reverse count as the same entry.
    /// </summary>
    private static List<CurrencyPair> m_liCurrencypairs = new List<CurrencyPair>();
    public static void GetExchangeRate(string currencyFrom, string currencyTo, Action<bool, double> callback)
    {
        var pair = GetCurrencyPair(currencyFrom, currencyTo);

        if (pair != null)
        {
            if (callback != null)
            {
                callback(true, pair.GetRate(currencyFrom));
            }
        }
        else
        {
            var exchangeRateData = new RequestExchangeRate();
            exchangeRateData.CurrencyFrom = currencyFrom;
            exchangeRateData.CurrencyTo = currencyTo;

            var request = new PMFNetRequest<RequestExchangeRate, PMFResponseTextData>(ExchangeRateRequest,
                (response) =>
                {
                    // A failed request reports rate 1 and caches nothing. On success, text that
                    // does not parse leaves rate 0, because TryParse sets its out value to 0 on
                    // failure, and that 0 is cached.
                    double rate = 1;

                    if (response.Success)
                    {
                        double.TryParse(response.Data.Text, out rate);
                        var pairToSave = new CurrencyPair(currencyFrom, currencyTo, rate);
                        m_liCurrencypairs.Add(pairToSave);
                    }
                    if (callback != null)
                    {
                        callback(response.Success, rate);
                    }
                }, exchangeRateData);
            request.Send();
        }
    }

    private static CurrencyPair GetCurrencyPair(string currencyFrom, string currencyTo)
    {
        // The rate 1 plays no part in the match, because Equals compares only the upper-cased
        // names in either order, so usd/eur finds a stored EUR/USD entry.
        var newPair = new CurrencyPair(currencyFrom, currencyTo, 1);

        return m_liCurrencypairs.Find(p => p.Equals(newPair));
    }

    class CurrencyPair
    {
        public CurrencyPair(string currencyFrom, string currencyTo, double rate)
        {
            // Names are upper-cased here, so a null currency name throws NullReferenceException.
            CurrencyFrom = currencyFrom.ToUpper();
            CurrencyTo = currencyTo.ToUpper();
            Rate = rate;
        }

        public string CurrencyFrom { get; private set; }
        public string CurrencyTo { get; private set; }
        double Rate;

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            var p = obj as CurrencyPair;
            if ((object)p == null)
                return false;

            return (p.CurrencyFrom == CurrencyFrom && p.CurrencyTo == CurrencyTo) || (p.CurrencyFrom == CurrencyTo && p.CurrencyTo == CurrencyFrom);
        }

        public bool Equals(CurrencyPair p)
        {
            if ((object)p == null)
                return false;

            return (p.CurrencyFrom == CurrencyFrom && p.CurrencyTo == CurrencyTo) || (p.CurrencyFrom == CurrencyTo && p.CurrencyTo == CurrencyFrom);
        }

        /// <summary>
        /// The argument is upper-cased before it is compared with the upper-cased name, so case does
        /// not matter. Example: stored rate 4 read the other way gives 0.25.
        /// </summary>
        public double GetRate(string currencyFrom)
        {
            if (currencyFrom.ToUpper() == CurrencyFrom)
                return Rate;
            else
                return 1 / Rate;
        }
    }
}
