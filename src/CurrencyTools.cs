using System;
using System.Collections.Generic;
using System.Globalization;

public static class CurrencyTools
{
    static readonly Dictionary<string, string> symbols = new Dictionary<string, string>
    {
        { "USD", "$" }, { "EUR", "€" }, { "GBP", "£" }, { "JPY", "¥" }, { "TRY", "₺" }
    };

    /// <summary>
    /// 1st, 2nd, 3rd, 4th; 11th to 13th take "th"; 21st, 22nd, 23rd.
    /// </summary>
    public static string Ordinal(int number)
    {
        string suffix = "th";
        if (number % 100 < 11 || number % 100 > 13)
        {
            switch (number % 10)
            {
                case 1: suffix = "st"; break;
                case 2: suffix = "nd"; break;
                case 3: suffix = "rd"; break;
            }
        }
        return number + suffix;
    }

    /// <summary>
    /// Throws for a currency code it has no symbol for.
    /// </summary>
    public static string FormatCurrency(decimal price, string isoCode)
    {
        if (isoCode == null || !symbols.ContainsKey(isoCode))
        {
            throw new ArgumentException("Unknown currency " + isoCode);
        }
        return symbols[isoCode] + price.ToString("0.00", CultureInfo.InvariantCulture);
    }
}
