/*
 * Lets an adapter ask its owner for a page of items, with optional text.
 */
namespace Zenbedex.Droid
{
    public interface IDataAdapter
    {
        void GetItems(int pagePosition = 0, string text = null);
    }
}
