/*
 * A voice decoder maps a decoding configuration to one decoding result.
 */
namespace Quaneno.Audio.Decode
{
    interface IVoiceDecoder
    {
        IDecodingResult Decode(IDecodingConfigure iconfigure);
    }
}
