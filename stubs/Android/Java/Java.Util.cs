// Stand-in for Java.Util Currency and Locale (Mono.Android): the Italian locale and its euro.
namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
        public static readonly Locale Italy = new();

        Locale() { }
    }

    public class Currency : Java.Lang.Object
    {
        Currency() { }

        public static Currency GetInstance(Locale locale) => new Currency();

        public string GetSymbol(Locale locale) => "€";
    }
}
