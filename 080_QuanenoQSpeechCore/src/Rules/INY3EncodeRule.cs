/*
 * Applies final rules to an NY3 section from an encoding result; speed change defaults to on and
 * audio type to BIT4.
 */
using Quaneno.Audio.Encode.NY3;

namespace Quaneno.QSpeech.Core.Rules
{
    interface INY3EncodeRule
    {
        void EncodeFinally(NY3Section section, NY3EncodingResult result, bool isChangePlaySpeed = true, QIoType qio = default(QIoType), AudioEncodeType audioEncodeType = AudioEncodeType.BIT4);
    }
}
