/*
 * Shares one lazily built ReservedWordIdMap and maps a ReservedWordId back to its keyword text.
 */
using System;
using System.Reflection;

namespace Quaneno.QCode.Syntax
{
    static class ReservedWordIdHelper
    {
        static ReservedWordIdMap _mapInstance;
        public static IReservedWordIdMap GetIdMap()
        {
            if (_mapInstance == null) {
                _mapInstance = new ReservedWordIdMap();
            }
            return _mapInstance;
        }

        public static string GetKeyword(this ReservedWordId me, SectionId section = SectionId.UNKNOWN)
        {
            // A keyword for the requested section wins over the section-less one. With neither, an
            // empty string is returned, and among several keywords for the same section, the last
            // one read wins.
            var attrs = Quaneno.QCode.Compiler.Util.EnumFields.Attributes<KeyWordAttribute>(me);
            string defaultWord = "";
            string specialWord = null;
            foreach (var attr in attrs) {
                var kw = attr as KeyWordAttribute;
                if (kw != null) {
                    if (kw.Section == SectionId.UNKNOWN) {
                        defaultWord = kw.Text;
                    }
                    if (kw.Section == section) {
                        specialWord = kw.Text;
                    }
                }
            }
            // For example, with "A" as the section-less keyword and "B" for section S, asking for
            // S gives "B" and asking with the default gives "A".
            return specialWord ?? defaultWord;
        }
    }
}
