/*
 * Pairs two settable VoiceEncodingAlgorithm values, named Head and Tail.
 */
namespace Quaneno.Core
{
    public interface ISynthesisEncodeAlgorithm
    {
        VoiceEncodingAlgorithm Head { get; set; }
        VoiceEncodingAlgorithm Tail { get; set; }
    }
}
