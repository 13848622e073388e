/*
 * Maps each supported chip series to one OTP generator created up front and returns that generator
 * by series.
 */
using System.Collections.Generic;

namespace Quaneno.QTone.Core
{
    internal class OTPBuilderColleciton
    {
        private readonly Dictionary<ChipSeries, IOTPBuilder> context = new Dictionary<ChipSeries, IOTPBuilder>();

        public OTPBuilderColleciton()
        {
            context[ChipSeries.NY2A] = new NY2AAOTPGenerater();
            context[ChipSeries.NY2B] = new NY2BAOTPGenerater();
            context[ChipSeries.NY2C] = new NY2CAOTPGenerater();
            context[ChipSeries.NY2D] = new NY2DAOTPGenerater();
        }

        public IOTPBuilder GetBuilder(ChipSeries series)
        {
            // Unmapped series get a new NullOTPBuilder on each call, while a mapped series always
            // gets the same shared instance.
            if (!context.ContainsKey(series))
            {
                return new NullOTPBuilder();
            }

            return context[series];
        }
    }
}
