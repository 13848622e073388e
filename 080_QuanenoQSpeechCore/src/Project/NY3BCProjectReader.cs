/*
 * Reads NY3BC projects with all of the NY3BB renames and sentence loading, changing only the
 * reported series and setting the series string to "3BC".
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Rules.NY3;
using Quaneno.QSpeech.Core.Rules;

namespace Quaneno.QSpeech.Core.Project
{
    internal class NY3BCProjectReader : NY3BBProjectReader
    {
        protected override ChipSeries Series
        {
            get
            {
                return ChipSeries.NY3BC;
            }
        }

        protected override string SeriesString
        {
            get
            {
                return "3BC";
            }
        }
    }
}
