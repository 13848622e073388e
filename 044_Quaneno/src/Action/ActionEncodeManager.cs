/*
 * Finds an encoder for the configuration through EncoderFactory and runs it; when none is found it
 * returns code E0000 with the file path.
 */
using Quaneno.Action.Factory;

namespace Quaneno.Action
{
    public static class ActionEncodeManager
    {
        public static IActionEncodingResult Encode(IActionEncodingConfigure configure)
        {
            var encoder = EncoderFactory.GetEncoder(configure);

            if (encoder != null)
                return encoder.Encode(configure);
            else
                return new LEDStripEncodingResult(Collection.ActionEncodingResultCode.E0000,
                                                                    configure.FilePath);
        }
    }
}
