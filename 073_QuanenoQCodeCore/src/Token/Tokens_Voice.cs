using System;

namespace Quaneno.QCode.Core.Token
{
    /// <summary>
    /// Keywords of the [Voice File] section itself, beside its files.
    /// </summary>
    public class Tokens_Voice
    {
        public static String Size_Optimize_ADPCM { get { return "Size_Optimize_ADPCM"; } }
        public static String Size_Optimize_SBC1 { get { return "Size_Optimize_SBC1"; } }
    }
}
