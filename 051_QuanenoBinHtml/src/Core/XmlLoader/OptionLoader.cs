/*
 * Reads an XML document of ic entries and returns one chip's option groups as an IcOption. The
 * Chip overload resolves the entry name and delegates to the string overload. That overload parses
 * the text, binds the prefix x to the root namespace in _nsmgr, takes the first ic with a matching
 * name, and fills each group through GetOps and the matrix through GetQToneMatrix and
 * GetMatrixRow. Those matrix helpers read _nsmgr, so they work only after Load has set it for the
 * current document.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.Maps;

namespace Quaneno.Bin.Html.Core.XmlLoader
{
	//MINTEST-162
    class OptionLoader
    {
        private XmlNamespaceManager _nsmgr;

        public IcOption Load(string xmlSource, Chip chip)
        {
            // The mapped node name is preferred; when the map has none, the lowercase series name
            // is used, so a member named Abc is looked up as "abc".
            var icName = IcSettingMap.GetXmlNodeName(chip.ChipSeries);
            if (string.IsNullOrEmpty(icName))
            {
                icName = chip.ChipSeries.ToString().ToLower();
            }
            return Load(xmlSource, icName);
        }


        //MINTEST-1312
        public IcOption Load(string xmlSource, string icname)
        {
            var doc = new XmlDocument();
            doc.Load(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xmlSource)));

            _nsmgr = new XmlNamespaceManager(doc.NameTable);
            // XPath 1.0 matches namespaced elements only through a prefix, so every query below
            // uses x: bound to the root element's namespace.
            _nsmgr.AddNamespace("x", doc.DocumentElement.NamespaceURI);

            var icNodes = doc.SelectNodes("/x:ics/x:ic", _nsmgr);
            if (icNodes == null)
            {
                return null;
            }


            // Matching is exact and case-sensitive, and the first match wins, so later ic entries
            // with the same name are never read. Every ic node needs a name attribute, because a
            // missing one throws before the comparison.
            foreach (XmlNode icNode in icNodes)
            {
                if (icNode.Attributes["name"].Value != icname)
                {
                    continue;
                }

                var icOption = new IcOption
                {
                    Name = icNode.Attributes["name"].Value,
                    NorriTecOption = GetOps(icNode.SelectNodes("x:norritec_option/x:op", _nsmgr)),
                    QToneOption = GetOps(icNode.SelectNodes("x:qtone_option/x:op", _nsmgr)),
                    QSpeechOption = GetOps(icNode.SelectNodes("x:qspeech_option/x:op", _nsmgr)),
                    MicronOption = GetOps(icNode.SelectNodes("x:micron_option/x:op", _nsmgr)),
                    PinOption = GetOps(icNode.SelectNodes("x:pin/x:op", _nsmgr)),
                    Mode2Option = GetOps(icNode.SelectNodes("x:mode2/x:op", _nsmgr)),
                    VoiceOption = GetOps(icNode.SelectNodes("x:voice/x:op", _nsmgr)),
                  	MelodyOption = GetOps(icNode.SelectNodes("x:melody/x:op", _nsmgr)),
                    MuteOption = GetOps(icNode.SelectNodes("x:mute/x:op", _nsmgr)),
                    Sentence = GetOps(icNode.SelectNodes("x:sentence/x:op", _nsmgr)),
                    MicronPinOption = GetOps(icNode.SelectNodes("x:micron_pin/x:op", _nsmgr)),
                    
                    QToneMatrixOption = GetQToneMatrix(icNode.SelectSingleNode("x:qtone_matrix", _nsmgr))
                };
                return icOption;
            }

            // Reached when no ic entry has the requested name, including when the ics element has
            // no ic children.
            throw new Exception("not define ic in xml");
        }

        /// <summary>
        /// Returns null when the qtone_matrix node is missing or when either header list is empty.
        /// Headers come from each header's text attribute, in document order.
        /// </summary>
        private QToneMatrixOption GetQToneMatrix(XmlNode matrixNode)
        {
            if (matrixNode == null)
            {
                return null;
            }

            var qtoneMatrixOption = new QToneMatrixOption();

            var columns = matrixNode.SelectNodes("x:column_header/x:header", _nsmgr);
            if (columns == null || columns.Count == 0)
            {
                return null;
            }
            foreach (XmlNode col in columns)
            {
                qtoneMatrixOption.ColumnHeaders.Add(col.Attributes["text"].Value);
            }

            var rows = matrixNode.SelectNodes("x:row_header/x:header", _nsmgr);
            if (rows == null || rows.Count == 0)
            {
                return null;
            }
            foreach (XmlNode row in rows)
            {
                qtoneMatrixOption.RowHeaders.Add(row.Attributes["text"].Value);
            }

            // read mode1
            var m1 = matrixNode.SelectNodes("x:mode1/x:row", _nsmgr);
            // Mode1Option and Mode2Option are each null when their own section has no rows,
            // independently of each other.
            qtoneMatrixOption.Mode1Option = this.GetMatrixRow(m1);

            // read mode2
            m1 = matrixNode.SelectNodes("x:mode2/x:row", _nsmgr);
            qtoneMatrixOption.Mode2Option = this.GetMatrixRow(m1);

            return qtoneMatrixOption;
        }

        /// <summary>
        /// Builds one Row per row node in document order; a row without op children gets null
        /// Options rather than an empty list.
        /// </summary>
        private List<QToneMatrixOption.Row> GetMatrixRow(XmlNodeList rows)
        {
            if (rows == null || rows.Count == 0)
            {
                return null;
            }

            var matrixOption = new List<QToneMatrixOption.Row>();

            foreach (XmlNode row in rows)
            {
                var mr = new QToneMatrixOption.Row
                {
                    Options = GetOps(row.SelectNodes("x:op", _nsmgr))
                };
                matrixOption.Add(mr);
            }

            return matrixOption;
        }

        /// <summary>
        /// Converts each op's name attribute to a DP member, ignoring case, keeping document order
        /// and duplicates. Returns null rather than an empty list when there are no ops, so callers
        /// must check for null. A name that matches no DP member makes Enum.Parse throw
        /// ArgumentException.
        /// </summary>
        private static List<DP> GetOps(XmlNodeList opList)
        {
            var norritecOption = new List<DP>();
            if (opList == null)
            {
                return null;
            }
            if (opList.Count == 0)
            {
                return null;
            }

            foreach (
                var option in
                    from XmlNode op in opList
                    let name = op.Attributes["name"].Value
                    select (DP) Enum.Parse(typeof (DP), name, true))
            {
                norritecOption.Add(option);
            }

            return norritecOption;
        }


    }

    /// <summary>
    /// The header lists start empty and are filled by GetQToneMatrix; the two mode lists stay null
    /// until assigned.
    /// </summary>
    class QToneMatrixOption
    {
        public List<string> ColumnHeaders = new List<string>();
        public List<string> RowHeaders = new List<string>();
        public List<Row> Mode1Option;
        public List<Row> Mode2Option;

        public class Row
        {
            public List<DP> Options;
        }
    }

}
