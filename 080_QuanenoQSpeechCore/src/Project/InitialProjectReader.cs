/*
 * Determines which chip series a project file targets. Read loads the path as XML through XmlDoc,
 * checks that the expected nodes exist with VerifyProjectFile, and takes the series from the
 * Information/Series value with SetSeries; the tuple's first item is then false. If that path
 * throws anything other than FaultException<ErrorCode>, the same path is reread as an INI file
 * into ProjectInformation, and SetPastSeries picks the series, with true as the first item. Both
 * property getters store their result in Series as a side effect, so Series is only meaningful
 * after Read returns.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.QSpeech.Core.Util;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;

namespace Quaneno.QSpeech.Core.Project
{
    /// <summary>
    /// xml專案檔設定情報
    /// </summary>
    internal class InitialProjectReader
    {
        #region 專案檔設定情報

        /// <summary>
        /// Replaced on each Read call. VerifyProjectFile and SetSeries read from it, so they must
        /// only run after Load.
        /// </summary>
        protected QSpeech.Core.Util.XmlUtility XmlDoc { get; private set; }

        /// <summary>
        /// Candidate series: one element on the XML path, and one or three on the INI path.
        /// </summary>
        protected ChipSeries[] Series { get; private set; }

        /// <summary>
        /// 讀取專案檔並取得Series
        /// </summary>
        /// <param name="path"></param>
        /// <param name="series"></param>
        internal Tuple<bool, ChipSeries[]> Read(string path, ChipSeries series)
        {
            try
            {
                //讀取XML檔
                XmlDoc = new QSpeech.Core.Util.XmlUtility(new System.Xml.XmlDocument());
                XmlDoc.Load(path);

                //驗證專案檔
                if (!VerifyProjectFile)
                {
                    // A failed check raises FaultException<ErrorCode>, which the first catch below
                    // handles, so an XML file that loads but has the wrong content does not fall
                    // back to INI reading.
                    throw DefaultException(path, series);
                }

                if (!SetSeries)
                {
                    throw DefaultException(path, series);
                }

                // false marks a result that came from the XML path.
                return Tuple.Create(false, Series);
            }
            catch (FaultException<ErrorCode> ex)
            {
                // Rewraps the fault as a plain Exception with the same message and keeps the fault
                // as InnerException.
                throw new Exception(ex.Message, ex);
            }
            catch
            {
                //讀取IniFIle
                IniFile = new QSpeech.Core.Util.IniFile(path);

                // Reached for any other exception from the XML path, for example when Load cannot
                // parse the file. Exceptions raised in this block, including the DefaultException
                // below, are not caught by the sibling catch above and leave Read unwrapped.
                ProjectInformation = IniFile.Read();

                if (!SetPastSeries)
                {
                    throw DefaultException(path, series);
                }

                // true marks a result that came from the INI path.
                return Tuple.Create(true, Series);
            }
        }

        /// <summary>
        /// 專案檔讀取失敗例外
        /// </summary>
        /// <param name="path"></param>
        /// <param name="series"></param>
        /// <returns></returns>
        protected Exception DefaultException(string path, ChipSeries series)
        {
            // Builds error E0004 with two message arguments: the file name without its directory,
            // and the series description followed by a space. The exception is returned here, and
            // the callers throw it.
            return new FaultException<ErrorCode>(ErrorCode.E0004,
                new Exception(MessageFactory.GetMessage(ErrorCode.E0004, Path.GetFileName(path), EnumEx.GetDescription(series) + " ")));
        }

        #endregion

        #region 舊專案檔設定情報

        /// <summary>
        /// Maps a section name to its key/value pairs and is filled by IniFile.Read in Read's
        /// fallback. It starts empty, so lookups made before that find nothing.
        /// </summary>
        protected Dictionary<string, Dictionary<string, string>> ProjectInformation { get; private set; } = new Dictionary<string, Dictionary<string, string>>();

        protected IniFile IniFile { get; private set; }

        /// <summary>
        /// 設定Quaneno QSpeech Series
        /// </summary>
        private bool SetPastSeries
        {
            get
            {
                // Sections are tried in this order, and the first one present decides. If that
                // section has no Series key, the result is false and the next section is not
                // tried.
                List<string> npsList = new List<string>() { "Quaneno QSpeech", "Quaneno Q-Speech" };

                foreach (var nps in npsList)
                {
                    if (ProjectInformation.ContainsKey(nps))
                    {
                        if (ProjectInformation[nps].ContainsKey("Series"))
                        {
                            // Maps the text through SeriesConvet. For example, "b" is upper-cased
                            // to "B" and yields NY3BB, which is not NY3AD, so Series becomes
                            // [NY3BB].
                            ChipSeries iSeries = SeriesConvet.Convet(ProjectInformation[nps]["Series"]);

                            if (iSeries == ChipSeries.Unknow)
                            {
                                return false;
                            }

                            if (iSeries != ChipSeries.NY3AD)
                            {
                                Series = new ChipSeries[] { iSeries };
                                return true;
                            }

                            // Only the NY3AD result, from the text "A", needs the IC Body entry to
                            // decide further.
                            if (!ProjectInformation[nps].ContainsKey("IC Body"))
                            {
                                return false;
                            }

                            string icBody = ProjectInformation[nps]["IC Body"];

                            // The body is looked up in MaskRomManager first. A mask-ROM series of
                            // NY3AB, NY3AC or NY3AD gives a single-series result.
                            switch (MaskRomManager.GetBody(icBody).Series)
                            {
                                //MaskRom的話直接寫入
                                case Quaneno.Core.ChipSeries.NY3AB:
                                    Series = new ChipSeries[] { ChipSeries.NY3AB };
                                    return true;
                                case Quaneno.Core.ChipSeries.NY3AC:
                                    Series = new ChipSeries[] { ChipSeries.NY3AC };
                                    return true;
                                case Quaneno.Core.ChipSeries.NY3AD:
                                    Series = new ChipSeries[] { ChipSeries.NY3AD };
                                    return true;

                                    //OTP的話連Family一起判斷
                                    default:
                                        // Any other mask-ROM series falls through to the OTP
                                        // lookup. A known family yields all three candidates in
                                        // the order NY3AD, NY3AB, NY3AC.
                                        if (OtpManager.GetBody(icBody).Family == ChipFamily.UNKNOWN)
                                        {
                                            return false;
                                        }

                                        Series = new ChipSeries[] { ChipSeries.NY3AD, ChipSeries.NY3AB, ChipSeries.NY3AC };
                                        return true;
                            }
                        }

                        return false;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// 系列切換設定檔
        /// </summary>
        private static class SeriesConvet
        {
            /// <summary>
            /// Pairs each series with its text in the INI file. Only these six series can come out
            /// of Convet, so NY3AB and NY3AC are reached only through the IC Body lookup.
            /// </summary>
            private static readonly Dictionary<ChipSeries, string> COLLECTION = new Dictionary<ChipSeries, string>()
            {
                { ChipSeries.NY3AD, "A"},
                { ChipSeries.NY3AE, "3AE" },
                { ChipSeries.NY3BB, "B"},
                { ChipSeries.NY3BC, "3BC" },
                { ChipSeries.NY3CB, "C"},
                { ChipSeries.NY3DB, "D" }
             };

            internal static ChipSeries Convet(string series)
            {
                foreach (var iSeries in COLLECTION)
                {
                    // Only the input is upper-cased, so the stored values must stay upper-case to
                    // match.
                    if (iSeries.Value == series.ToUpper())
                    {
                        return iSeries.Key;
                    }
                }

                // Returned for any text not listed, and SetPastSeries treats it as failure.
                return ChipSeries.Unknow;
            }
        }

        #endregion

        #region 本體決定邏輯

        /// <summary>
        /// 驗證專案檔
        /// </summary>
        private bool VerifyProjectFile
        {
            get
            {
                //XML根節點
                if (!XmlDoc.VerifyNode("Project", "", null))
                {
                    return false;
                }

                //驗證專案檔
                if (!XmlDoc.VerifyAttribute("Project", "product", "Q-Speech"))
                {
                    return false;
                }

                if (!XmlDoc.VerifyNode("InformationGroup", "", null))
                {
                    return false;
                }

                //驗證專案檔
                if (!XmlDoc.VerifyNode("SettingGroup", "", null))
                {
                    return false;
                }

                //取得系統本體
                if (!XmlDoc.VerifyNode("Information", "IcName", null))
                {
                    return false;
                }

                //取得系統本體
                if (!XmlDoc.VerifyNode("Information", "Series", null))
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// 設定Series
        /// </summary>
        /// <returns></returns>
        private bool SetSeries
        {
            get
            {
                // This is the same Information/Series entry that VerifyProjectFile checked.
                string value = XmlDoc.GetValue("Information", "Series", null);

                // The text is first passed through ChipFactory.SeriesChange and then parsed into
                // ChipSeries, ignoring case. A failed parse leaves Series unchanged and returns
                // false.
                if (Enum.TryParse(ChipFactory.SeriesChange(value), true, out ChipSeries result))
                {
                    Series = new ChipSeries[] { result };
                    return true;
                }

                return false;
            }
        }

        #endregion
    }
}
