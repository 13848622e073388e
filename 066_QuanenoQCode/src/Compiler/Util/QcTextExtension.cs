/*
 * Turns values into their source-text spelling. For an enum value, the first QcTextAttribute text
 * wins, then a KeyWordAttribute text, then a DescriptionAttribute, and finally the enum name.
 * Other values use ToString. VoiceEncodingFactor has its own overload with fixed spellings such as
 * /3 or /pcm, and it falls back to the general one for any other value.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Linq.Expressions;
using System.ComponentModel;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Util
{
    internal static class QcTextExtension
    {
        public static string QcText(this object id)
        {
            if (!(id is Enum)) { return id.ToString(); }
            // A value may have several names; the attributes are read from whichever carries them.
            var qcText = EnumFields.Attributes<QcTextAttribute>(id);
            if (qcText.Any()) { return qcText.First().Text; }

            var keyWord = EnumFields.Attributes<QCode.Syntax.KeyWordAttribute>(id);
            if (keyWord.Any()) { return keyWord.First().Text; }

            var description = EnumFields.Attributes<DescriptionAttribute>(id);
            if (description.Any()) { return description.First().Description; }

            return id.ToString();
        }

        public static string QcText(this Quaneno.Core.VoiceEncodingFactor factor)
        {
            switch (factor)
            {
                case VoiceEncodingFactor.Factor1: return "/1";
                case VoiceEncodingFactor.Factor2: return "/2";
                case VoiceEncodingFactor.Factor3: return "/3";
                case VoiceEncodingFactor.Factor4: return "/4";
                case VoiceEncodingFactor.Factor5: return "/5";
                case VoiceEncodingFactor.Factor6: return "/6";
                case VoiceEncodingFactor.Factor7: return "/7";
                case VoiceEncodingFactor.Factor8: return "/8";
                case VoiceEncodingFactor.Factor9: return "/9";
                case VoiceEncodingFactor.Factor10: return "/10";
                case VoiceEncodingFactor.Factor11: return "/11";
                case VoiceEncodingFactor.Factor12: return "/12";
                case VoiceEncodingFactor.PCM: return "/pcm";
                // The cast to object selects the general overload instead of calling this one
                // again, so an unlisted factor still goes through the attribute lookup.
                default: return ((object)factor).QcText();
            }
        }
    }
}
