/*
 * Yields the custom OptionTableItem rows for a wrapped bin file, as an enumerable.
 */
using System.Collections.Generic;

using Quaneno.Bin.Html.Xmls;

namespace Quaneno.Bin.Html.OptionReader
{
    interface ICustomOptionTableCreator
    {
        IEnumerable<OptionTableItem> CreateTableItem(IBinFileWrap binfile);
    }
}
