/*
 * Sort options: NOSORT, DATE and PRICE each paired with a DESC variant, and DISTANCE.
 */
namespace Zenbedex
{
    public enum SortType
    {
        NOSORT, 
        DATE,
        DATEDESC,
        PRICE,
        PRICEDESC,
        DISTANCE
    }
}
