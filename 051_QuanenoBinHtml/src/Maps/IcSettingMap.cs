/*
 * Resolves the XML node name for a chip's settings from its series and family. A series lookup
 * table is checked first, and many series share one node name. Only when the series has no entry
 * does a switch on the family supply a name. If neither matches, the result is an empty string.
 * The class holds only this static read-only table, so GetXmlNodeName needs no setup before it is
 * called.
 */
using Quaneno.Core;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Bin.Html.Maps
{
    static class IcSettingMap
    {
        /// <summary>
        /// GetXmlNodeName searches this series-to-node-name table in order. Several series map to
        /// the same name, for example Ny1AA and Ny1AAsip both give "ny1aa". A series that is not
        /// listed falls through to the family switch, so adding an entry here makes that series
        /// take priority over whatever its family would give.
        /// </summary>
        static readonly KeyValuePair<ChipSeries, string>[] seriesPairs = new[]
        {
            new KeyValuePair<ChipSeries, string>(ChipSeries.Ny1AA, "ny1aa"),
            new KeyValuePair<ChipSeries, string>(ChipSeries.Ny1AAsip, "ny1aa"),
            new KeyValuePair<ChipSeries, string>(ChipSeries.Ny1BA, "ny1ba"),
            new KeyValuePair<ChipSeries, string>(ChipSeries.Ny1BAsip, "ny1ba"),
            new KeyValuePair<ChipSeries, string>(ChipSeries.Ny1BAsiptw, "ny1ba"),
            new KeyValuePair<ChipSeries, string>(ChipSeries.Ny2A, "ny2a"),
            new KeyValuePair<ChipSeries, string>(ChipSeries.Ny2Asip, "ny2a"),
            new KeyValuePair<ChipSeries, string>(ChipSeries.Ny2B, "ny2b"),
            new KeyValuePair<ChipSeries, string>(ChipSeries.Ny2Bsip, "ny2b"),
            new KeyValuePair<ChipSeries, string>(ChipSeries.Ny2C, "ny2c"),
            new KeyValuePair<ChipSeries, string>(ChipSeries.Ny2D, "ny2d"),
            new KeyValuePair<ChipSeries, string>(ChipSeries.Ny3AB, "ny3ab"),
            new KeyValuePair<ChipSeries, string>(ChipSeries.Ny3ABsi, "ny3ab"),
            new KeyValuePair<ChipSeries, string>(ChipSeries.Ny3AC, "ny3ac"),
            new KeyValuePair<ChipSeries, string>(ChipSeries.Ny3ACsi, "ny3ac"),
            new KeyValuePair<ChipSeries, string>(ChipSeries.Ny3ACsiln, "ny3ac"),
            new KeyValuePair<ChipSeries, string>(ChipSeries.Ny3AD, "ny3ab"),
            new KeyValuePair<ChipSeries, string>(ChipSeries.Ny3BB, "ny3bb"),
            new KeyValuePair<ChipSeries, string>(ChipSeries.Ny3BBsi, "ny3bb"),
            new KeyValuePair<ChipSeries, string>(ChipSeries.Ny3BC, "ny3cb"),
            new KeyValuePair<ChipSeries, string>(ChipSeries.Ny3BCsi, "ny3cb"),
            new KeyValuePair<ChipSeries, string>(ChipSeries.Ny3BD, "ny3bb"),
            new KeyValuePair<ChipSeries, string>(ChipSeries.Ny3BM, "ny3cb"),
            new KeyValuePair<ChipSeries, string>(ChipSeries.Ny3DB, "ny3db"),
            new KeyValuePair<ChipSeries, string>(ChipSeries.Ny3DD, "ny3db"),
            new KeyValuePair<ChipSeries, string>(ChipSeries.Ny3PB, "ny3pe"),
            new KeyValuePair<ChipSeries, string>(ChipSeries.Ny3PD, "ny3pd"),
            new KeyValuePair<ChipSeries, string>(ChipSeries.Ny3PE, "ny3pe"),
            new KeyValuePair<ChipSeries, string>(ChipSeries.Ny3MA, "ny3ma"),
            new KeyValuePair<ChipSeries, string>(ChipSeries.Ny3MD, "ny3ma"),
            new KeyValuePair<ChipSeries, string>(ChipSeries.Ny3WA, "ny3wa_bit4"),
            new KeyValuePair<ChipSeries, string>(ChipSeries.Ny3K, "ny3wa_bit5"),
            new KeyValuePair<ChipSeries, string>(ChipSeries.Ny7A, "ny7a"),
            new KeyValuePair<ChipSeries, string>(ChipSeries.Ny7E, "valratra"),
            new KeyValuePair<ChipSeries, string>(ChipSeries.Ny7Aln, "valratra"),
            new KeyValuePair<ChipSeries, string>(ChipSeries.Ny9U, "ny9u"),
            new KeyValuePair<ChipSeries, string>(ChipSeries.Ny9UA, "ny9ub"),
            new KeyValuePair<ChipSeries, string>(ChipSeries.Ny9UB, "ny9ub"),
            new KeyValuePair<ChipSeries, string>(ChipSeries.Ny9UP, "ny9up"),
            new KeyValuePair<ChipSeries, string>(ChipSeries.Ny9UP02, "ny9up02"),
            new KeyValuePair<ChipSeries, string>(ChipSeries.Ny9TU01A, "ny9us01a"),
            new KeyValuePair<ChipSeries, string>(ChipSeries.Ny9TS02A, "ny9ts02a"),
            new KeyValuePair<ChipSeries, string>(ChipSeries.SpiFlash, "spi"),
            new KeyValuePair<ChipSeries, string>(ChipSeries.Spi58M, "spi_ny5d"),
            new KeyValuePair<ChipSeries, string>(ChipSeries.Spi50M, "spi_ny6"),
            new KeyValuePair<ChipSeries, string>(ChipSeries.Spi70N, "spi_nx1"),
            new KeyValuePair<ChipSeries, string>(ChipSeries.Spi55K, "spi_teltenix"),
        };


        /// <summary>
        /// Series wins over family. For example, series Ny2Bsip returns "ny2b" whatever family is
        /// passed. A series absent from the table, passed with family Pf467b, reaches the switch
        /// and returns "ny8".
        /// </summary>
        public static string GetXmlNodeName(ChipFamily family, ChipSeries series)
        {
            // FirstOrDefault on an array of struct KeyValuePair never yields null. On a miss it
            // returns the default pair, whose Value is null, and the next check detects that. If a
            // series were listed twice, the first entry would win.
            var pair = seriesPairs.FirstOrDefault(p => p.Key == series);
            if (pair.Value != null)
            {
                return pair.Value;
            }
            // Fallback by family. Some families share a case, for instance Pe460a and Pe470 both
            // give "ixbezo", and Pf467 and Pf467b both give "ny8".
            switch (family)
            {
                case ChipFamily.Pe453:
                    return "ny4";
                case ChipFamily.Pe460:
                    return "ny5";
                case ChipFamily.Pe460a:
                case ChipFamily.Pe470:
                    return "ixbezo";
                case ChipFamily.Pf262:
                    return "ny6";
                case ChipFamily.Pf467:
                case ChipFamily.Pf467b:
                    return "ny8";
                case ChipFamily.Pf467c:
                    return "ny8e";
                case ChipFamily.Pf467d:
                    return "teltenix";
                case ChipFamily.Pf470:
                    return "ny9t";
                case ChipFamily.Nx1:
                    return "nx1";
                case ChipFamily.Nx1ef:
                    return "nx1ef";
            }
            // Neither the table nor the switch matched, so the caller receives an empty string
            // rather than null.
            return "";
        }
    }

}
