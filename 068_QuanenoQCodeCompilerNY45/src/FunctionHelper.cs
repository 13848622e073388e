using System.Linq;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY45
{
    static class FunctionHelper
    {
        /// <summary>
        /// Is NY5 series
        /// </summary>
        /// <param name="body"></param>
        /// <returns></returns>
        public static bool IsNY5(this IMaskRom body)
        {
            return body.Family == ChipFamily.NY5;
        }

        public static bool IsNY4(this IMaskRom body)
        {
            return body.Family == ChipFamily.NY4;
        }

        public static bool IsNY5AA(this IMaskRom body)
        {
            return body.Series == ChipSeries.NY5AA;
        }

        /// <summary>
        /// Is NY5BC series
        /// </summary>
        /// <param name="body"></param>
        /// <returns></returns>
        public static bool IsNY5BC(this IMaskRom body)
        {
            // Every NY5 chip that is not of the NY5AA series counts as NY5BC, so a newly added NY5
            // series lands here by default.
            return body.Family == ChipFamily.NY5 && body.Series != ChipSeries.NY5AA;
        }

        /// <summary>
        /// SetVoice support single channel
        /// </summary>
        /// <param name="body"></param>
        /// <returns></returns>
        public static bool SupportSingleChVoice(this IMaskRom body)
        {
            // Single-channel SetVoice covers NY4 and NY5AA, and multi-channel covers NY5BC;
            // together the two tests take in every NY4 and NY5 chip.
            return body.IsNY4() || body.IsNY5AA();
        }

        /// <summary>
        /// SetVoice support multi channel
        /// </summary>
        /// <param name="body"></param>
        /// <returns></returns>
        public static bool SupportMultiChVoice(this IMaskRom body)
        {
            return body.IsNY5BC();
        }

        /// <summary>
        /// SetTone function support
        /// </summary>
        /// <param name="body"></param>
        /// <returns></returns>
        public static bool SupportTone(this IMaskRom body)
        {
            // Tone support is NY5AA only, while melody support is NY5BC only, so no chip here
            // supports both.
            return body.IsNY5AA();
        }

        /// <summary>
        /// Melody function support
        /// </summary>
        /// <param name="body"></param>
        /// <returns></returns>
        public static bool SupportMelody(this IMaskRom body)
        {
            return body.IsNY5BC();
        }

        /// <summary>
        /// True when an NY5BC body has no PD3 pin; always false for other chips.
        /// </summary>
        public static bool MissingPd3(this IMaskRom body)
        {
            if (!body.IsNY5BC()) return false;
            // The body is assumed to be an IMicronMaskRom here; if it is not, the cast gives null
            // and the Pins access throws.
            var mrom = body as IMicronMaskRom;
            return !mrom.Pins.Any(pin => pin.Port == MicronPort.Pd && pin.Feet == 3);
        }
    }
}
