// Stand-in for Java.Util Currency and Locale (Mono.Android): the Italian locale and its euro.
using System;

namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
        public static readonly Locale Italy = new Locale("it", "IT");

        public Locale(string language, string country)
        {
            Language = language;
            Country = country;
        }

        public string Language { get; private set; }

        public string Country { get; private set; }

        public override string ToString()
        {
            return Language + "_" + Country;
        }
    }

    public class Currency : Java.Lang.Object
    {
        Currency(string code, string symbol)
        {
            CurrencyCode = code;
            this.symbol = symbol;
        }

        readonly string symbol;

        public string CurrencyCode { get; private set; }

        public static Currency GetInstance(Locale locale)
        {
            if (locale == null)
                throw new ArgumentNullException(nameof(locale));
            if (locale.Country == "IT")
                return new Currency("EUR", "€");
            throw new ArgumentException("Unsupported locale: " + locale);
        }

        public string GetSymbol(Locale locale)
        {
            return symbol;
        }
    }
}
