/*
 * Declares EncodeFinally over an NY2VoiceSection and NY3EncodingResult; isChangePlaySpeed defaults
 * to true.
 */
using Quaneno.Audio.Encode.NY3;
using System.Xml.Serialization;

namespace Quaneno.QTone.Core.Rules
{
    interface IVoiceEncodeRule
    {
        void EncodeFinally(NY2VoiceSection section, NY3EncodingResult result, bool isChangePlaySpeed = true);
    }

}
