/*
 * Serializes global voice encoding settings into an XML byte array.
 * GenerateGlobalVoiceEncodingConfigData writes a root element that carries version 1.1 and reader
 * version 0. It adds one Config element per NX1 configuration, holding its chip family and two
 * OPTION children built by GenerateOption, then saves the document through a memory stream. The
 * nested constant class fixes every element and attribute name, so all names in the output come
 * from it.
 */
using Quaneno.Audio.Encode.NX1;
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Quaneno.Audio.Encode.Util
{
    /// <summary>
    /// 各整合晶片音檔壓縮套件語音編碼設定服務模組
    /// </summary>
    public static class VoiceConfigService
    {
        /// <summary>
        /// 版本號碼
        /// </summary>
        internal static Version Version { get { return new Version(1, 1); } }
        /// <summary>
        /// Reader的預設版本
        /// </summary>
        internal static int XmlReaderDefaultVersion { get { return 0; } }
        /// <summary>
        /// 產生全域語音編碼設定資料
        /// </summary>
        /// <param name="voiceEncodingConfigures"></param>
        /// <returns></returns>
        public static byte[] GenerateGlobalVoiceEncodingConfigData(params IGlobalVoiceEncodingConfigure[] voiceEncodingConfigures)
        {
            // An empty argument list still yields a document holding only this root and its three
            // version attributes.
            XElement rootNode = new XElement(VoiceEncodingConfigNode.XDOCUMENT);
            XDocument resultDocument = new XDocument(rootNode);
            rootNode.SetAttributeValue(VoiceEncodingConfigNode.MAJOR_VERSION, Version.Major);
            rootNode.SetAttributeValue(VoiceEncodingConfigNode.MINOR_VERSION, Version.Minor);
            rootNode.SetAttributeValue(VoiceEncodingConfigNode.READER_VERSION, XmlReaderDefaultVersion);
            foreach (IGlobalVoiceEncodingConfigure voiceEncodingConfigure in voiceEncodingConfigures)
            {
                // Configurations of any other type are skipped without error.
                NX1GlobalVoiceEncodingConfigure nx1VoiceEncodingConfigure = voiceEncodingConfigure as NX1GlobalVoiceEncodingConfigure;
                if (nx1VoiceEncodingConfigure != null)
                {
                    XElement configNode = new XElement(VoiceEncodingConfigNode.CONFIG);
                    // LINQ to XML adds no attribute for a null value, so a null chip family leaves
                    // no chip_family attribute.
                    configNode.SetAttributeValue(VoiceEncodingConfigNode.CHIP_FAMILY, nx1VoiceEncodingConfigure.ChipFamily);
                    configNode.Add(GenerateOption(VoiceEncodingConfigNode.SUBBAND_SILENCE, nx1VoiceEncodingConfigure.SubbandSilence));
                    configNode.Add(GenerateOption(VoiceEncodingConfigNode.ADPCM_SILENCE, nx1VoiceEncodingConfigure.ADPCMSilence));
                    rootNode.Add(configNode);
                }
            }
            MemoryStream ms = new MemoryStream();
            resultDocument.Save(ms);
            ms.Close();
            // MemoryStream.ToArray still works after Close, so the bytes can be read after the
            // stream is closed.
            return ms.ToArray();
        }
        private static XElement GenerateOption(string name, object value)
        {
            XElement node = new XElement(VoiceEncodingConfigNode.OPTION);
            node.SetAttributeValue(VoiceEncodingConfigNode.NAME, name);
            // The value is turned into text by LINQ to XML, and a null value leaves the OPTION
            // element without a value attribute.
            node.SetAttributeValue(VoiceEncodingConfigNode.VALUE, value);
            return node;
        }
        /// <summary>
        /// These names define the XML that is produced, so changing one changes the output.
        /// </summary>
        internal class VoiceEncodingConfigNode
        {
            internal const string XDOCUMENT = "VoiceEncodingConfig";
            internal const string MAJOR_VERSION = "major_version";
            internal const string MINOR_VERSION = "minor_version";
            internal const string READER_VERSION = "reader_version";
            internal const string CONFIG = "Config";
            internal const string CHIP_FAMILY = "chip_family";
            internal const string OPTION = "OPTION";
            internal const string NAME = "name";
            internal const string VALUE = "value";

            internal const string SUBBAND_SILENCE = "SubbandSilence";
            internal const string ADPCM_SILENCE = "ADPCMSilence";
        }
    }
}
