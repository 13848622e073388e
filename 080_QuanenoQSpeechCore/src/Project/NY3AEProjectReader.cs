/*
 * Reads NY3AE projects exactly as the NY3AB reader does, differing only in reporting the NY3AE
 * series and the series string "3AE" instead of "A".
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Rules.NY3;
using Quaneno.QSpeech.Core.Rules;

namespace Quaneno.QSpeech.Core.Project
{
    internal class NY3AEProjectReader : NY3ABProjectReader
    {
        protected override ChipSeries Series
        {
            get
            {
                return ChipSeries.NY3AE;
            }
        }

        protected override string SeriesString
        {
            get
            {
                return "3AE";
            }
        }
    }
}
