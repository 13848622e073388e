/*
 * Result of a voice conversion, reduced to a settable success flag.
 */
namespace Quaneno.QCode.Compiler.IxbeZo.Infos
{
    internal interface IConvertedVoiceInfo
    {
        bool Ok { get; set; }
    }
}
