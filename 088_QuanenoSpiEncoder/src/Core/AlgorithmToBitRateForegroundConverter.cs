/*
 * Picks the bit-rate field's foreground from the voice encoding algorithm. ADPCM and WAVPCM get
 * the disabled brush; every other enum value keeps the normal element font brush.
 */
using Quaneno.Core;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Core
{
    class AlgorithmToBitRateForegroundConverter : IValueConverters
    {
        public AlgorithmToBitRateForegroundConverter() : base(Settings.ElementFontBrush)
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
                // Only enum values reach the comparison. Non-enum input, and an unboxing failure
                // caught below, keep the normal brush.
                if (value.GetType().IsEnum)
                {
                    if ((VoiceEncodingAlgorithm)value == VoiceEncodingAlgorithm.ADPCM || (VoiceEncodingAlgorithm)value == VoiceEncodingAlgorithm.WAVPCM)
                    {
                        return Settings.DisabledBrush;
                    }
                    return DefaultValue;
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
