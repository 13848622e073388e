/*
 * Maps each of the four NY2 chip series to an EV builder created once per collection. GetBuilder
 * returns a new NullEVBuilder for any other series, so it never returns null.
 */
using System.Collections.Generic;

namespace Quaneno.QTone.Core
{
    internal class EVBuilderColleciton
    {
        private readonly Dictionary<ChipSeries, IEVBuilder> context = new Dictionary<ChipSeries, IEVBuilder>();

        public EVBuilderColleciton()
        {
            context[ChipSeries.NY2A] = new NY2AAEVGenerater();
            context[ChipSeries.NY2B] = new NY2BAEVGenerater();
            context[ChipSeries.NY2C] = new NY2CAEVGenerater();
            context[ChipSeries.NY2D] = new NY2DAEVGenerater();
        }

        public IEVBuilder GetBuilder(ChipSeries series)
        {
            if (!context.ContainsKey(series))
            {
                // This builder is not cached; every call for an unknown series creates a new one.
                IEVBuilder builder = new NullEVBuilder();
                return builder;
            }
            return context[series];
        }
    }
}
