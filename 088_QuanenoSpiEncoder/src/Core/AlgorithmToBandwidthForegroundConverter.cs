/*
 * Picks the bandwidth field's foreground from the selected voice encoding algorithm. An enum value
 * listed in EncodeFactory.NX1_SUBBAND_ALGORITHM keeps the normal element font brush, and any other
 * enum value gets the disabled brush.
 */
using System.Linq;
using Quaneno.Core;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Core
{
    class AlgorithmToBandwidthForegroundConverter : IValueConverters
    {
        public AlgorithmToBandwidthForegroundConverter() : base(Settings.ElementFontBrush)
        {

        }

        public override object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (VerifyValue(value) == false)
            {
                return DefaultValue;
            }
            try
            {
                // Non-enum values, and any exception from the cast or lookup, fall back to the
                // normal brush rather than the disabled one.
                if (value.GetType().IsEnum)
                {
                    if (EncodeFactory.NX1_SUBBAND_ALGORITHM.Any(algorithm => algorithm == (VoiceEncodingAlgorithm)value))
                    {
                        return DefaultValue;
                    }
                    return Settings.DisabledBrush;
                }
                return DefaultValue;
            }
            catch
            {
                return DefaultValue;
            }
        }
    }
}
