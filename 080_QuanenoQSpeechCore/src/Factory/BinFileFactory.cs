/*
 * Picks chip-specific helpers for building output files, and supplies the product name and version
 * stamped into them. Each of the three factory methods maps a chip series, or its generation from
 * ChipFactory.GetChipType, to a new helper instance. Each returns null when nothing matches, so
 * callers must check the result. The product name and version come from attributes on the entry
 * assembly, or on the calling assembly when there is none. They drop to fixed 4.31 values when the
 * attributes are missing or the name lacks Q-Speech, and GetBinFileVersion packs that version into
 * one integer.
 */
using Quaneno.Core;
using Quaneno.QSpeech.Core.Collection;
using System;
using System.Linq;
using System.Reflection;

namespace Quaneno.QSpeech.Core.Factory
{
    /// <summary>
    /// Binファイル工場
    /// </summary>
    class BinFileFactory
    {
        /// <summary>
        /// Generateクラス取得
        /// </summary>
        /// <param name="series"></param>
        /// <returns></returns>
        public static IBinFileGenerate GetBinGenerate(ChipSeries series)
        {
            // The generation comes from the COLLECTION_CHIP_TYPE lookup, so a series filed under
            // neither NY3Series nor NY4Series, or not filed at all (Unknow), reaches the null
            // return.
            ChipType type = series.GetChipType();
            if (type == ChipType.NY3Series)
            {
                return new NY3BinFileGenerater();
            }
            else if (type == ChipType.NY4Series)
            {
                return new NY4BinFileGenerater();
            }
            return null;
        }

        /// <summary>
        /// DempFileGenerate.cs
        /// </summary>
        /// <param name="series"></param>
        /// <returns></returns>
        public static IDemoFileGenerate GetDempFileGenerate(ChipSeries series)
        {
            // Only NY3LA has a demo file generator; every other series gets null.
            if (series == ChipSeries.NY3LA) //NY3LA Series
            {
                return new NY3LADemoFileGenerate();
            }
            return null;
        }

        /// <summary>
        /// RulesTable取得
        /// </summary>
        /// <param name="series"></param>
        /// <param name="project"></param>
        /// <returns></returns>
        public static RulesTable GetRulesTable(ChipSeries series, QSpeechProject project)
        {
            // Series are grouped onto shared rule tables; for example NY3AE and NY3AE1 both use
            // RuleTable_NY3AB. As written no series appears in two groups, so the order of the
            // checks does not change the result. A series not listed in any check gets null.
            if(new ChipSeries[] { ChipSeries.NY3AB, ChipSeries.NY3AE, ChipSeries.NY3AE1}.Any(chipSeries => chipSeries == series))
            {
                return new RuleTable_NY3AB(project);
            }
            if(new ChipSeries[] { ChipSeries.NY3AC, ChipSeries.NY3AD, ChipSeries.NY3AD1}.Any(chipSeries => chipSeries == series))
            {
                return new RuleTable_NY3AC(project);
            }
            if(new ChipSeries[] { ChipSeries.NY3BB, ChipSeries.NY3BC, ChipSeries.NY3BD}.Any(chipSeries => chipSeries == series))
            {
                return new RuleTable_NY3BB(project);
            }
            if (new ChipSeries[] { ChipSeries.NY3CB, ChipSeries.NY3CC, ChipSeries.NY3BD_VIRTUAL_BODY }.Any(chipSeries => chipSeries == series))
            {
                return new RuleTable_NY3CB(project);
            }
            if(series == ChipSeries.NY3PE)
            {
                return new RuleTable_NY3PE(project);
            }
            if (new ChipSeries[] { ChipSeries.NY3DB, ChipSeries.NY3DC }.Any(chipSeries => chipSeries == series))
            {
                return new RuleTable_NY3DB(project);
            }
            if (series == ChipSeries.NY3PD)
            {
                return new RuleTable_NY3PD(project);
            }
            if(series == ChipSeries.NY3LA)
            {
                return new RuleTable_NY3LA(project);
            }
            if(series == ChipSeries.NY4AB)
            {
                return new RuleTable_NY4AB(project);
            }
            if(series == ChipSeries.NY4BB)
            {
                return new RuleTable_NY4BB(project);
            }
            if(series == ChipSeries.IxbeZo)
            {
                return new RuleTable_IxbeZo(project);
            }
            return null;
        }

        /// <summary>
        /// Bin文件製品名称
        /// </summary>
        internal static string QuanenoProductName
        {
            get
            {
                // GetEntryAssembly returns null when the process was not started from a managed
                // executable, hence the fallback to the calling assembly.
                var attribute = (QuanenoProductNameAttribute)Attribute.GetCustomAttribute(System.Reflection.Assembly.GetEntryAssembly() ?? System.Reflection.Assembly.GetCallingAssembly(), typeof(QuanenoProductNameAttribute));
                // A name without Q-Speech, compared ignoring case, is treated the same as a
                // missing attribute.
                if (attribute == null || attribute.ProductName.IndexOf("Q-Speech", StringComparison.InvariantCultureIgnoreCase) == -1)
                {
                    return "Q-Speech4.31";
                }
                return attribute.ProductName;
            }
        }

        /// <summary>
        /// Bin Fileバージョン
        /// </summary>
        internal static QuanenoRiffFileInfo.QuanenoRiffFileVersion QuanenoProductVersion
        {
            get
            {
                var assembly = System.Reflection.Assembly.GetEntryAssembly() ?? System.Reflection.Assembly.GetCallingAssembly();
                var attribute = (QuanenoProductVersionAttribute)Attribute.GetCustomAttribute(assembly, typeof(QuanenoProductVersionAttribute));
                var attribute2 = (QuanenoProductNameAttribute)Attribute.GetCustomAttribute(assembly, typeof(QuanenoProductNameAttribute));
                // Both attributes are needed. Without them, or with a non-Q-Speech name, only
                // major 4 and minor 31 are passed, and the build and revision numbers from the
                // attribute are left out.
                if (attribute == null || attribute2 == null || attribute2.ProductName.IndexOf("Q-Speech", StringComparison.InvariantCultureIgnoreCase) == -1)
                {
                    return new QuanenoRiffFileInfo.QuanenoRiffFileVersion(Convert.ToInt32("4"), Convert.ToInt32("31"));
                }
                return new QuanenoRiffFileInfo.QuanenoRiffFileVersion(Convert.ToInt32("4"), Convert.ToInt32("31"),
                    attribute.Version.BuildNumber, attribute.Version.RevisionNumber);
            }
        }

        /// <summary>
        /// Bin Fileバージョン
        /// </summary>
        internal static int GetBinFileVersion
        {
            get
            {
                // Major times 10000, plus the tens digit of minor times 100, plus its units digit.
                // For major 4 and minor 31: 40000 + 3*100 + 1 = 40301. A minor of 100 or more
                // reaches into the major's digits; for example, minor 123 adds 1200 + 3.
                return QuanenoProductVersion.MajorNumber * 10000 + Convert.ToInt32(Math.Floor(QuanenoProductVersion.MinorNumber / 10.0)) * 100 +
                       Convert.ToInt32(Math.Floor(QuanenoProductVersion.MinorNumber % 10.0));
            }
        }
    }
}
