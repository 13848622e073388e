/*
 * Names the smallest eligible OTP body whose ROM can hold the total ROM size, or returns the
 * caller-supplied second value when none fits. Candidates are the bodies filtered by SPI flash
 * company, excluding PhaseOut_C and PhaseOut_D, and sorted ascending by RomSizeInByte, so the
 * first one that fits is the smallest. Bad input yields the description of OtpId.None, or an empty
 * string if that description is null.
 */
using System.Linq;
using Quaneno.Util;
using System;

namespace Quaneno.SpiEncoder.Core
{
    class TotalRomSizeToRecommendedStringConverter : IMultiValueConverters
    {
        public TotalRomSizeToRecommendedStringConverter() : base(2, Quaneno.Core.OtpId.None.GetDescription() ?? "")
        {

        }

        public override object Convert(object[] values, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (!VerifyValues(values) || values[0].GetType() != typeof(long) || values[1].GetType() != typeof(string))
                {
                    return DefaultValue;
                }
                var totalRomSize = (long)values[0];
                var noMatched = values[1] as string;
                var phaseOutBodys = new[] { Quaneno.Core.OtpId.PhaseOut_C, Quaneno.Core.OtpId.PhaseOut_D };
                // Only bodies whose SPI flash company is "Quaneno" and that are not PhaseOut_C or
                // PhaseOut_D are candidates.
                var bodies = Quaneno.Core.OtpManager.GetBodies(Quaneno.Core.ChipFamily.Gianna)
                                                                   .Where(otp => otp.SPIFlash.Company == "Quaneno" && phaseOutBodys.All(id => id != otp.Id))
                                                                   .ToArray();
                Array.Sort(bodies, (opt1, opt2) => opt1.RomSizeInByte - opt2.RomSizeInByte);
                foreach (var otp in bodies)
                {
                    // Example: with bodies of 4096, 8192 and 16384 bytes and a total of 5000, the
                    // 4096 body is skipped and the 8192 body's description is returned.
                    if (otp.RomSizeInByte >= totalRomSize)
                    {
                        return otp.Id.GetDescription();
                    }
                }
                return noMatched;
            }
            catch
            {
                return DefaultValue;
            }
        }
    }
}
