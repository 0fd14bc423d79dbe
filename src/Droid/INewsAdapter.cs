/*
 * Lets an adapter ask its owner for a page of news. The page defaults to zero.
 */
namespace Zenbedex.Droid
{
    public interface INewsAdapter
    {
        void GetNews(int pagePosition = 0);
    }
}
