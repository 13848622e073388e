using System;
using System.Linq;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.Service
{
    /// <summary>
    /// Message language of a build, from the language name its configuration gives.
    /// </summary>
    static class LangUtil
    {
        /// <summary>
        /// The language whose locale name (en_US, zh_TW, zh_CN; "zh-TW" is read the same) matches
        /// without regard to case; English for any other name.
        /// </summary>
        public static Lang ConvertToLang(string lang)
        {
            var name = (lang ?? string.Empty).Trim().Replace('-', '_');
            return Enum.GetValues(typeof(Lang)).OfType<Lang>()
                .Where(o => string.Equals(o.QcText(), name, StringComparison.OrdinalIgnoreCase))
                .DefaultIfEmpty(Lang.EN_US)
                .First();
        }
    }
}
