/*
 * Looks up per-chip-series tables of pin types, step table types and matrix sentence types,
 * returning an empty array for any series a table lacks.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Map;
using Quaneno.Core;

namespace Quaneno.Bin.Factory
{
    internal static class ChipSeriesFactory
    {
        internal static PinType[] PinTypes(this ChipSeries chipSeries)
        {
            // Each call builds a fresh map instance before the lookup.
            var map = new Map_SeriesPinTypeList();

            return map.ContainsKey(chipSeries) ? map[chipSeries] : new PinType[] { };
        }

        internal static PinType[] PinTypes(this MaskRomId id)
        {
            var map = new Map_MaskRomIPinTypeList();

            // A mask ROM missing from its own table falls back to its series' pin types, and so to
            // an empty array if the series is also unlisted.
            return map.ContainsKey(id) ? map[id] : MaskRomManager.GetBody(id).Series.PinTypes();
        }

        internal static StepTableType[] StepTableTypes(this ChipSeries chipSeries)
        {
            var map = new Map_StepTableTypeList();

            return map.ContainsKey(chipSeries) ? map[chipSeries] : new StepTableType[] { };
        }

        internal static MatrixSentenceType[] MatrixSentenceTypes(this ChipSeries chipSeries)
        {
            var map = new Map_SeriesMatrixSentenceTypeList();

            return map.ContainsKey(chipSeries) ? map[chipSeries] : new MatrixSentenceType[] { };
        }
    }
}
