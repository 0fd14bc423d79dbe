/*
 * Pads a string on the right with spaces after a prefix to reach a fixed width.
 */
namespace Zenbedex
{
    public static class Extensions
    {
        public static string ToSpecialString(this string value, int desiredLength = 15, string prefix = "")
        {
            try
            {
                // Example: "ab" with length 5 and prefix "x" gives "xab  ". A negative count
                // throws and is caught below.
                var padding = new string(' ', desiredLength - prefix.Length - value.Length);
                return prefix + value + padding;
            }
            catch
            {
                // Too long or null input comes back unchanged, without the prefix.
                return value;
            }
        }
    }
}
