/*
 * Nine internal string constants whose names repeat their values without the decimal point; for
 * example, DB45 holds "4.5".
 */
namespace Quaneno.Audio.Encode
{
    internal class NoiseFilterEqType
    {
        internal const string DB00 = "0.0";
        internal const string DB15 = "1.5";
        internal const string DB25 = "2.5";
        internal const string DB30 = "3.0";
        internal const string DB35 = "3.5";
        internal const string DB45 = "4.5";
        internal const string DB50 = "5.0";
        internal const string DB55 = "5.5";
        internal const string DB70 = "7.0";
    }
}
