/*
 * Reuses the NY3DB project reader, changing only the reported chip series to NY3MA and its series
 * string.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Project
{
    class NY3MAProjectReader : NY3DBProjectReader
    {
        protected override ChipSeries Series => ChipSeries.NY3MA;
        protected override string SeriesString => "M";
    }
}
