/*
 * Extension that picks an encoder for a configuration: encoder is assigned only in the
 * LEDStripEncodingConfigure case, to a new LEDStripEncoder, so otherwise null is returned.
 */
using Quaneno.Util;
using System;

namespace Quaneno.Action.Factory
{
    internal static class EncoderFactory
    {
        internal static IActionEncoder GetEncoder(this IActionEncodingConfigure configure)
        {
            IActionEncoder encoder = null;
            ObjectUtils.Switch(
                ObjectUtils.Case<LEDStripEncodingConfigure>((config) => { encoder = new LEDStripEncoder(); })
            )(configure);

            return encoder;
        }
    }
}
