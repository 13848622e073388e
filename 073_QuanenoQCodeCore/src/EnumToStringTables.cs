/*
 * Keeps two-way text tables for audio encoding options, each a Dictionary from an enum value to
 * its text, built once in the static constructor. The EnumToStringHelper extensions read them:
 * ConvertToString looks up the text for a value, ConvertToEnum searches from text back to a value,
 * and ToArray lists all texts. The AudioInfo classes in HierarchySound.cs call ConvertToString on
 * these tables to write "/token " option fragments.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Core
{
    /// <summary>
    /// Dictionary&lt;Enum, string&gt;擴充方法。
    /// </summary>
    public static class EnumToStringHelper
    {
        /// <summary>
        /// 由值轉回字串。
        /// </summary>
        /// <param name="dict"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string ConvertToString(this Dictionary<Enum, string> dict, Enum key)
        {
            try
            {
                // Any lookup failure, such as a value absent from the table or a null key, returns
                // null rather than throwing, so callers that append the result write nothing.
                return dict[key];
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static Enum ConvertToEnum<T>(this Dictionary<Enum, string> dict, string value)
        {
            foreach (var p in dict)
            {
                // Keys must be exactly of type T and the text match ignores case, so on
                // Ny7EncodingFactor both "dpcm" and "DPCM" give VoiceEncodingFactor.DPCM; the
                // first match in enumeration order wins, and no match returns null.
                if (p.Key.GetType() == typeof(T) && string.Compare(p.Value, value, true) == 0)
                    return p.Key;
            }
            return null;
        }

        public static string[] ToArray(this Dictionary<Enum, string> dict)
        {
            // Values are copied in the dictionary's enumeration order into a new array; an empty
            // table gives an empty array.
            var result = new List<string>();
            foreach (var pair in dict) result.Add(pair.Value);
            return result.ToArray();
        }
    }

    /// <summary>
    /// Enum 轉型字串與字串轉型Enum之表格。
    /// </summary>
    public static class EnumToStringTables
    {
        /// <summary>
        /// Enum轉型字串與字串轉型Enum之表格。
        /// </summary>
        public static readonly Dictionary<Enum, string> VoiceEncodingFactor;
        /// <summary>
        /// Uses the same keys as VoiceEncodingFactor but holds display text; only V1, V6 and V12
        /// differ from the plain token.
        /// </summary>
        public static readonly Dictionary<Enum, string> VoiceEncodingFactorLabel;
        /// <summary>
        /// valratra 稍稍有點差異。比起一般電路分割區集合元件。多了DPCM與PCM。
        /// </summary>
        public static readonly Dictionary<Enum, string> Ny7EncodingFactor;
        /// <summary>
        /// Enum轉型字串與字串轉型Enum之表格。
        /// </summary>
        public static readonly Dictionary<Enum, string> Ny4VoiceFrameSize;
        public static readonly Dictionary<Enum, string> Split;
        public static readonly Dictionary<Enum, string> NoiseFilter;

        static EnumToStringTables()
        {
            VoiceEncodingFactor = new Dictionary<Enum, string>();
            VoiceEncodingFactorLabel = new Dictionary<Enum, string>();
            Ny7EncodingFactor = new Dictionary<Enum, string>();
            Ny4VoiceFrameSize = new Dictionary<Enum, string>();
            Split = new Dictionary<Enum, string>();
            NoiseFilter = new Dictionary<Enum, string>();

            // V1 to V12 map to their numbers as text and PCM maps to "PCM"; Ny4AudioInfo and
            // Ny5AudioInfo use this table and skip V5.
            VoiceEncodingFactor[Quaneno.Core.VoiceEncodingFactor.V1] = "1";
            VoiceEncodingFactor[Quaneno.Core.VoiceEncodingFactor.V2] = "2";
            VoiceEncodingFactor[Quaneno.Core.VoiceEncodingFactor.V3] = "3";
            VoiceEncodingFactor[Quaneno.Core.VoiceEncodingFactor.V4] = "4";
            VoiceEncodingFactor[Quaneno.Core.VoiceEncodingFactor.V5] = "5";
            VoiceEncodingFactor[Quaneno.Core.VoiceEncodingFactor.V6] = "6";
            VoiceEncodingFactor[Quaneno.Core.VoiceEncodingFactor.V7] = "7";
            VoiceEncodingFactor[Quaneno.Core.VoiceEncodingFactor.V8] = "8";
            VoiceEncodingFactor[Quaneno.Core.VoiceEncodingFactor.V9] = "9";
            VoiceEncodingFactor[Quaneno.Core.VoiceEncodingFactor.V10] = "10";
            VoiceEncodingFactor[Quaneno.Core.VoiceEncodingFactor.V11] = "11";
            VoiceEncodingFactor[Quaneno.Core.VoiceEncodingFactor.V12] = "12";
            VoiceEncodingFactor[Quaneno.Core.VoiceEncodingFactor.PCM] = "PCM";

            VoiceEncodingFactorLabel[Quaneno.Core.VoiceEncodingFactor.V1] = "1 VL";
            VoiceEncodingFactorLabel[Quaneno.Core.VoiceEncodingFactor.V2] = "2";
            VoiceEncodingFactorLabel[Quaneno.Core.VoiceEncodingFactor.V3] = "3";
            VoiceEncodingFactorLabel[Quaneno.Core.VoiceEncodingFactor.V4] = "4";
            VoiceEncodingFactorLabel[Quaneno.Core.VoiceEncodingFactor.V5] = "5";
            VoiceEncodingFactorLabel[Quaneno.Core.VoiceEncodingFactor.V6] = "6 M";
            VoiceEncodingFactorLabel[Quaneno.Core.VoiceEncodingFactor.V7] = "7";
            VoiceEncodingFactorLabel[Quaneno.Core.VoiceEncodingFactor.V8] = "8";
            VoiceEncodingFactorLabel[Quaneno.Core.VoiceEncodingFactor.V9] = "9";
            VoiceEncodingFactorLabel[Quaneno.Core.VoiceEncodingFactor.V10] = "10";
            VoiceEncodingFactorLabel[Quaneno.Core.VoiceEncodingFactor.V11] = "11";
            VoiceEncodingFactorLabel[Quaneno.Core.VoiceEncodingFactor.V12] = "12 H";
            VoiceEncodingFactorLabel[Quaneno.Core.VoiceEncodingFactor.PCM] = "PCM";

            // Valratra knows only PCM and DPCM. Any other factor has no code here.
            Ny7EncodingFactor[Quaneno.Core.VoiceEncodingFactor.PCM] = "PCM";
            Ny7EncodingFactor[Quaneno.Core.VoiceEncodingFactor.DPCM] = "DPCM";

            // Only these two frame sizes have tokens, and Ny4AudioInfo always writes this lookup.
            Ny4VoiceFrameSize[Quaneno.Core.NY4VoiceFrameSize._32ms] = "fs";
            Ny4VoiceFrameSize[Quaneno.Core.NY4VoiceFrameSize._64ms] = "fl";

            // Enable maps to a one-letter token and Disable to an empty string; the AudioInfo
            // writers append these only when the setting is Enable.
            Split[SplitEnum.Enable] = "s";
            Split[SplitEnum.Disable] = string.Empty;
            NoiseFilter[NoiseFilterEnum.Enable] = "i";
            NoiseFilter[NoiseFilterEnum.Disable] = string.Empty;
        }
    }
}
