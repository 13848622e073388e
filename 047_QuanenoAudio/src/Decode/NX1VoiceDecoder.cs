/*
 * Turns the given configure into an NX1RawDataDecodingConfigure and runs the NX1 decode manager on
 * its bytes and DecodeType. It then wraps the outcome, and any exception yields an unsuccessful,
 * empty result.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Decode.NX1;
using Quaneno.Util;
using System;

namespace Quaneno.Audio.Decode
{
    internal class NX1VoiceDecoder : IVoiceDecoder
    {
        public IDecodingResult Decode(IDecodingConfigure iconfigure)
        {
            try
            {
                NX1RawDataDecodingConfigure configure = null;
                // Only two cases assign configure: a DecodingConfigure whose Source is a VnxFile,
                // rebuilt with the file's own algorithm, and an NX1RawDataDecodingConfigure used
                // directly.
                ObjectUtils.Switch(new Func<object, System.Action>[]
                {
                    ObjectUtils.Case((DecodingConfigure config) =>
                    {
                        var vnxFile = config.Source as VnxFile;
                        if (vnxFile == null)
                        {
                            return;
                        }
                        configure = new NX1RawDataDecodingConfigure(vnxFile,vnxFile.FileInfo.Algorithm);
                    }
                    ),
                    ObjectUtils.Case((NX1RawDataDecodingConfigure config) =>
                    {
                        configure = config;
                    }
                    )
                })(iconfigure);

                // Anything else, including a DecodingConfigure over a source that is not a
                // VnxFile, leaves configure null and lands in the catch.
                if (configure == null)
                {
                    throw new Exception("set configure not support this function.");
                }

                var result = NX1.VoiceDecodeManager.Decode(new NX1DecodingConfigure(configure.Data, true, configure.DecodeType));
                // No rate is passed, so the wrapper keeps the NX1 result's SamplesPerSecond.
                return new DecodingResult(result);
            }
            catch (Exception)
            {
                return new DecodingResult();
            }
        }
    }
}
