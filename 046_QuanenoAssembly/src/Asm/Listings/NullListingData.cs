/*
 * Listing data with no content. It reports one line whose text is empty, so a listing line is
 * still written with an empty opcode column.
 */
namespace Quaneno.Assembly.Asm.Listings
{
    internal class NullListingData : IListingData
    {
        #region Implementation of IListingData

        public int LineCount
        {
            get { return 1; }
        }

        public string GetText(int line)
        {
            return string.Empty;
        }

        #endregion
    }
}
