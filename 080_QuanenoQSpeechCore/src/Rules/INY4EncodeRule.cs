/*
 * Like the NY3 rule, but takes a general EncodingResult and has no QIO or audio type parameters.
 */
using Quaneno.Audio.Encode;

namespace Quaneno.QSpeech.Core.Rules
{
    interface INY4EncodeRule
    {
        void EncodeFinally(NY3Section section, EncodingResult result, bool isChangePlaySpeed = true);
    }
}
