/*
 * Listing text for one statement, read line by line by index below LineCount.
 */
namespace Quaneno.Assembly.Asm.Listings
{
    internal interface IListingData
    {
        int LineCount { get; }

        string GetText(int line);
    }
}
