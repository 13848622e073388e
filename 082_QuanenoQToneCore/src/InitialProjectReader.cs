using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using Quaneno.Core;
using Quaneno.QTone.Core.Collection;
using Quaneno.Util;

namespace Quaneno.QTone.Core
{
    /// <summary>
    /// First pass over a project file: finds the chip series, so that the reader of that series
    /// can read the whole file.
    /// </summary>
    internal class InitialProjectReader
    {
        private static readonly Dictionary<string, ChipSeries> SERIES_SUFFIX = new Dictionary<string, ChipSeries>
        {
            { "2a", ChipSeries.NY2A },
            { "2b", ChipSeries.NY2B },
            { "2c", ChipSeries.NY2C },
            { "2d", ChipSeries.NY2D },
        };

        private static readonly Dictionary<Quaneno.Core.ChipSeries, ChipSeries> MASK_SERIES = new Dictionary<Quaneno.Core.ChipSeries, ChipSeries>
        {
            { Quaneno.Core.ChipSeries.NY2A, ChipSeries.NY2A },
            { Quaneno.Core.ChipSeries.NY2B, ChipSeries.NY2B },
            { Quaneno.Core.ChipSeries.NY2C, ChipSeries.NY2C },
            { Quaneno.Core.ChipSeries.NY2D, ChipSeries.NY2D },
        };

        private XmlUtility XmlDoc { get; set; }

        /// <summary>
        /// A file of the XML format names its series in Information/Series; a file of the older
        /// format in its icbody, by the "_2x" suffix or else by the mask ROM of the body. Anything
        /// else throws the E0016 fault.
        /// </summary>
        internal ChipSeries Read(string path)
        {
            XmlDoc = new XmlUtility(new XmlDocument());
            XmlDoc.Load(path);
            ChipSeries series;
            if (XmlDoc.VerifyAttribute("Project", "product", "Q-Tone")
                && Enum.TryParse(XmlDoc.GetValue("Information", "Series"), true, out series))
            {
                return series;
            }
            if (XmlDoc.VerifyNode(PastNodeName.QTONE) && TryPastSeries(XmlDoc.GetPastValue(PastNodeName.QTONE + "/" + PastNodeName.ICBODY), out series))
            {
                return series;
            }
            throw new FaultException<ErrorCode>(ErrorCode.E0016, new Exception(Factory.MessageFactory.GetMessage(ErrorCode.E0016, System.IO.Path.GetFileName(path))));
        }

        private static bool TryPastSeries(string body, out ChipSeries series)
        {
            series = default(ChipSeries);
            Match match = Regex.Match(body ?? string.Empty, @"^([0-9A-Za-z]+)[_]?([0-9A-Za-z]*)$");
            if (!match.Success)
            {
                return false;
            }
            if (SERIES_SUFFIX.TryGetValue(match.Groups[2].Value.ToLower(), out series))
            {
                return true;
            }
            IMaskRom rom = MaskRomManager.GetBody(match.Groups[1].Value.ToUpper());
            return rom != null && MASK_SERIES.TryGetValue(rom.Series, out series);
        }
    }
}
