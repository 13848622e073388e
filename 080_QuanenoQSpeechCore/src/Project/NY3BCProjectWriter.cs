/*
 * Writes the B-series layout unchanged, reporting only the series tag 3BC.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.QSpeech.Core.Project
{
    class NY3BCProjectWriter : NY3BBProjectWriter
    {
        protected override string SeriesString { get { return "3BC"; } }
    }
}
