/*
 * Reads an XML settings document and builds, for one IC name, the DP lists of each option group
 * plus an optional matrix layout. Load resolves the name from the chip, parses the text and binds
 * the root's namespace to the prefix x for every XPath query. It returns the first ic element
 * whose name matches.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Maps;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;


namespace Quaneno.Bin.Html.XmlLoader
{
    class OptionLoader
    {
        /// <summary>
        /// Each Load call sets this, and the private helpers query with it, so they only work after
        /// Load has run.
        /// </summary>
        private XmlNamespaceManager _nsmgr;

        public IcOption Load(string xmlSource, Chip chip)
        {
            // A null or empty mapped node name falls back to the lower-cased series name.
            string icname = IcSettingMap.GetXmlNodeName(chip.ChipFamily, chip.ChipSeries);
            if (string.IsNullOrEmpty(icname))
            {
                icname = chip.ChipSeries.ToString().ToLower();
            }
            return Load(xmlSource, icname);
        }

        public IcOption Load(string xmlSource, string icname)
        {
            
            var doc = new XmlDocument();
            doc.Load(new System.IO.MemoryStream(Encoding.UTF8.GetBytes(xmlSource)));

            this._nsmgr = new XmlNamespaceManager(doc.NameTable);
            // Every path uses x bound to the root's namespace, so child elements must be in that
            // same namespace to match.
            this._nsmgr.AddNamespace("x", doc.DocumentElement.NamespaceURI);

            var icNodeList = doc.SelectNodes("/x:ics/x:ic", this._nsmgr);
            if (icNodeList == null)
            {
                return null;
            }

            foreach (var icNode in icNodeList.OfType<XmlNode>())
            {
                // Only nodes that have attributes are compared by name, and the name attribute is
                // read directly, so it must be present.
                if (icNode.Attributes != null && icNode.Attributes["name"].Value != icname)
                {
                    continue;
                }
                // Each group reads the op children of one child element; a group with no ops is
                // null, not an empty list. Example: no mute element gives a null MuteOption.
                return new IcOption()
                {
                    Name = icNode.Attributes["name"].Value,
                    NorriTecOption = GetOps(icNode.SelectNodes("x:norritec_option/x:op", this._nsmgr)),
                    QToneOption = GetOps(icNode.SelectNodes("x:qtone_option/x:op", this._nsmgr)),
                    QSpeechOption = GetOps(icNode.SelectNodes("x:qspeech_option/x:op", this._nsmgr)),
                    MicronOption = GetOps(icNode.SelectNodes("x:micron_option/x:op", this._nsmgr)),
                    PinOption = GetOps(icNode.SelectNodes("x:pin/x:op", this._nsmgr)),
                    Mode2Option = GetOps(icNode.SelectNodes("x:mode2/x:op", this._nsmgr)),
                    VoiceOption = GetOps(icNode.SelectNodes("x:voice/x:op", this._nsmgr)),
                    MelodyOption = GetOps(icNode.SelectNodes("x:melody/x:op", this._nsmgr)),
                    SpiActionOption = GetOps(icNode.SelectNodes("x:spi_action/x:op", this._nsmgr)),
                    SpiResourceOption = GetOps(icNode.SelectNodes("x:spi_resource/x:op", this._nsmgr)),
                    SpiResourceCvrOption = GetOps(icNode.SelectNodes("x:spi_resource_cvr/x:op", this._nsmgr)),
                    SpiResourceLedOption = GetOps(icNode.SelectNodes("x:spi_resource_led/x:op", this._nsmgr)),
                    SpiResourceRecordOption = GetOps(icNode.SelectNodes("x:spi_resource_record/x:op", this._nsmgr)),
                    MuteOption = GetOps(icNode.SelectNodes("x:mute/x:op", this._nsmgr)),
                    Sentence = GetOps(icNode.SelectNodes("x:sentence/x:op", this._nsmgr)),
                    MicronPinOption = GetOps(icNode.SelectNodes("x:micron_pin/x:op", this._nsmgr)),
                    QToneMatrixOption = GetQToneMatrix(icNode.SelectSingleNode("x:qtone_matrix", this._nsmgr)),
                    TonePatchTable = GetOps(icNode.SelectNodes("x:tone_patch_table/x:op", this._nsmgr)),
                };
            }
            // No ic element matched the name.
            throw new Exception("not define ic in xml");
        }

        private QToneMatrixOption GetQToneMatrix(XmlNode matrixNode)
        {
            if (matrixNode == null)
            {
                return null;
            }
            // Both header lists are required; if either is missing or empty, the whole matrix is
            // null even when mode rows exist.
            var option = new QToneMatrixOption();
            
            var colHeaders = matrixNode.SelectNodes("x:column_header/x:header", this._nsmgr);
            if (colHeaders == null || colHeaders.Count == 0)
                return null;

            foreach (XmlNode header in colHeaders)
                option.ColumnHeaders.Add(header.Attributes["text"].Value);

            var rowHeaders = matrixNode.SelectNodes("x:row_header/x:header", this._nsmgr);
            if (rowHeaders == null || rowHeaders.Count == 0)
                return null;

            foreach (var header in rowHeaders.OfType<XmlNode>())
                option.RowHeaders.Add(header.Attributes["text"].Value);

            // Missing mode rows leave that mode's list null, but the matrix is still returned.
            var mode1Rows = matrixNode.SelectNodes("x:mode1/x:row", this._nsmgr);
            option.Mode1Option = this.GetMatrixRow(mode1Rows);

            var mode2Rows = matrixNode.SelectNodes("x:mode2/x:row", this._nsmgr);
            option.Mode2Option = this.GetMatrixRow(mode2Rows);

            return option;
        }

        private List<QToneMatrixOption.Row> GetMatrixRow(XmlNodeList rows)
        {
            if (rows == null || rows.Count == 0)
                return null;

            return rows.Cast<XmlNode>().Select(node => new QToneMatrixOption.Row()
            {
                Options = GetOps(node.SelectNodes("x:op", this._nsmgr))
            }).ToList();
        }

        private static List<DP> GetOps(XmlNodeList opList)
        {
            // Returns null for a null or empty node list, but an empty list when ops exist and
            // none of them parses.
            List<DP> ops = new List<DP>();
            if (opList == null)
            {
                return null;
            }

            if (opList.Count == 0)
            {
                return null;
            }

            foreach (XmlNode opNode in opList)
            {
                DP optEnum;
                // Names are matched to DP ignoring case, unknown names are dropped and the rest
                // keep their order. A numeric name also parses, even to an undefined value.
                if (opNode.Attributes != null && Enum.TryParse(opNode.Attributes["name"].Value, true, out optEnum))
                {
                    ops.Add(optEnum);
                }
            }

            return ops;
        }
    }
}
