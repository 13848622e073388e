/*
 * Picks a voice encoder for a configuration object through four extension overloads, one per
 * configuration interface, so the compile-time type of the argument decides which table is
 * searched. Each overload starts from a null local and hands the configuration to a Switch built
 * from typed Case lambdas. It then returns whatever the lambda that ran assigned. The lambdas
 * capture that local and never read their parameter, so only the configuration's type counts,
 * never its contents. Nothing is kept between calls, and each match constructs a new encoder
 * instance.
 */
using static Quaneno.Util.ObjectUtils;

namespace Quaneno.Audio.Encode.Factory
{
    internal static class EncoderFactory
    {
        /// <summary>
        /// Returns null when the configuration matches no case. Both the plain and SPI
        /// configurations of NY6, VALRATRA, TELTENIX and NX1 map to the same encoder class.
        /// </summary>
        internal static IVoiceEncoder GetEncoder(this IEncodingConfigure configure)
        {
            // Stays null unless a case lambda runs. The lambdas write to it through the closure,
            // because the delegate returned by Switch is called only for its side effect and gives
            // no result back.
            IVoiceEncoder encoder = null;

            // Switch(...) builds a delegate from the Case list, and it is called at once with
            // configure. Several configuration types lead to one encoder class: for example,
            // NY6EncodingConfigure and NY6SPIEncodingConfigure both produce an NY6VoiceEncoder.
            // Cases typed by abstract classes can only be met by instances of derived classes,
            // since no object's runtime type is abstract. A new configuration type needs its own
            // Case here, or it falls through to null.
            Switch
            (
                Case((NY2EncodingConfigure config) => { encoder = new NY2VoiceEncoder(); }),
                Case((NY3EncodingConfigure config) => { encoder = new NY3VoiceEncoder(); }),
                Case((NY4EncodingConfigure config) => { encoder = new NY4VoiceEncoder(); }),
                Case((AbstractNY5EncodingConfigure config) => { encoder = new NY5VoiceEncoder(); }),
                Case((AbstractIxbeZoEncodingConfigure config) => { encoder = new IxbeZoVoiceEncoder(); }),
                Case((NY6EncodingConfigure config) => { encoder = new NY6VoiceEncoder(); }),
                Case((NY6SPIEncodingConfigure config) => { encoder = new NY6VoiceEncoder(); }),
                Case((AbstractNY7EncodingConfigure config) => { encoder = new NY7VoiceEncoder(); }),
                Case((NY7SPIEncodingConfigure config) => { encoder = new NY7VoiceEncoder(); }),
                Case((TELTENIXEncodingConfigure config) => { encoder = new TELTENIXVoiceEncoder(); }),
                Case((NY8LSPIEncodingConfigure config) => { encoder = new TELTENIXVoiceEncoder(); }),
                Case((AbstractNX1EncodingConfigure config) => { encoder = new NX1VoiceEncoder(); }),
                Case((AbstractNX1SPIEncodingConfigure config) => { encoder = new NX1VoiceEncoder(); })
            )(configure);
            return encoder;
        }

        /// <summary>
        /// Only NY4 through NX1 are listed here; NY2, NY3 and TELTENIX ROM-size configurations return
        /// null.
        /// </summary>
        internal static IVoiceEncoder GetEncoder(this IFileRomSizeConfig configure)
        {
            IVoiceEncoder encoder = null;

            // Six ROM-size types, NY4 through NX1, each mapped to the encoder of the same family.
            // Unlike the configure overload, there are no SPI or abstract-base cases here.
            Switch
            (
                Case((NY4FileRomSizeConfig config) => { encoder = new NY4VoiceEncoder(); }),
                Case((NY5FileRomSizeConfig config) => { encoder = new NY5VoiceEncoder(); }),
                Case((IxbeZoFileRomSizeConfig config) => { encoder = new IxbeZoVoiceEncoder(); }),
                Case((NY6FileRomSizeConfig config) => { encoder = new NY6VoiceEncoder(); }),
                Case((NY7FileRomSizeConfig config) => { encoder = new NY7VoiceEncoder(); }),
                Case((NX1FileRomSizeConfig config) => { encoder = new NX1VoiceEncoder(); })
            )(configure);
            return encoder;
        }

        /// <summary>
        /// Same pattern for sample-count ROM-size configurations, with the same six families and
        /// the same encoder per family as the file ROM-size overload. Any other
        /// ISampleCountRomSizeConfig yields null.
        /// </summary>
        internal static IVoiceEncoder GetEncoder(this ISampleCountRomSizeConfig configure)
        {
            IVoiceEncoder encoder = null;

            Switch
            (
                Case((NY4SampleCountRomSizeConfig config) => { encoder = new NY4VoiceEncoder(); }),
                Case((NY5SampleCountRomSizeConfig config) => { encoder = new NY5VoiceEncoder(); }),
                Case((IxbeZoSampleCountRomSizeConfig config) => { encoder = new IxbeZoVoiceEncoder(); }),
                Case((NY6SampleCountRomSizeConfig config) => { encoder = new NY6VoiceEncoder(); }),
                Case((NY7SampleCountRomSizeConfig config) => { encoder = new NY7VoiceEncoder(); }),
                Case((NX1SampleCountRomSizeConfig config) => { encoder = new NX1VoiceEncoder(); })
            )(configure);
            return encoder;
        }
        
        /// <summary>
        /// Covers TELTENIX but has no SPI cases, so configurations that are not one of these exact
        /// types return null.
        /// </summary>
        internal static IVoiceEncoder GetEncoder(this IFileConfig configure)
        {
            IVoiceEncoder encoder = null;

            // Nine file-config types, one per family. NY2 and NY3 appear here and in the configure
            // overload, but not in either ROM-size overload.
            Switch
            (
                Case((NY2FileConfig config) => { encoder = new NY2VoiceEncoder(); }),
                Case((NY3FileConfig config) => { encoder = new NY3VoiceEncoder(); }),
                Case((NY4FileConfig config) => { encoder = new NY4VoiceEncoder(); }),
                Case((NY5FileConfig config) => { encoder = new NY5VoiceEncoder(); }),
                Case((IxbeZoFileConfig config) => { encoder = new IxbeZoVoiceEncoder(); }),
                Case((NY6FileConfig config) => { encoder = new NY6VoiceEncoder(); }),
                Case((NY7FileConfig config) => { encoder = new NY7VoiceEncoder(); }),
                Case((TELTENIXFileConfig config) => { encoder = new TELTENIXVoiceEncoder(); }),
                Case((NX1FileConfig config) => { encoder = new NX1VoiceEncoder(); })
            )(configure);
            return encoder;
        }
    }
}
