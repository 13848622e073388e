/*
 * Saves and loads Md3FileConverterOptions as XML. WriteMd3Options and GetMidiOption go through
 * XmlSerializer, while ReadMd3Options walks the XML element by element with LINQ to XML. Both
 * readers accept files whose root carries the older Md7FileConverterOptions name.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using Quaneno.MIDIConverter.Utils;

namespace Quaneno.MIDIConverter.Files
{
    public static class Md3ConvertOptionService
    {
        public static void WriteMd3Options(string filePath, Md3FileConverterOptions midiOptions)
        {
            var midiOptionString = XmlSerializerHelper.Serialize(midiOptions);
            // Any existing file at filePath is overwritten with the serialized text.
            using (StreamWriter sw = new StreamWriter(filePath))
            {
                sw.Write(midiOptionString);
            }
        }

        /// <summary>
        /// Returns the options object, or null when the file is missing or cannot be read or
        /// deserialized. Read errors are swallowed here, and Deserialize also returns null on
        /// failure.
        /// </summary>
        public static object GetMidiOption(string filePath)
        {
            if (File.Exists(filePath))
            {
                try
                {
                    var xmlFileText = File.ReadAllText(filePath);
                    // Every occurrence of the old root name is replaced in the raw text, so files
                    // saved under the Md7 name still deserialize into the Md3 type.
                    if (xmlFileText.Contains("Md7FileConverterOptions"))
                    {
                        xmlFileText = xmlFileText.Replace("Md7FileConverterOptions", "Md3FileConverterOptions");
                    }
                    return XmlSerializerHelper.Deserialize<Md3FileConverterOptions>(xmlFileText);
                }
                catch (Exception)
                {
                    //XML Schema Changed
                }
            }
            return null;
        }

        /// <summary>
        /// Reads fields one by one so that missing elements keep their defaults. Malformed values
        /// throw from Parse, and decimal values are parsed with the invariant culture.
        /// </summary>
        public static Md3FileConverterOptions ReadMd3Options(string filePath)
        {
            if (!File.Exists(filePath))
            {
                throw new Exception("MD3 Option file is not exist!");
            }
            // The true argument lets the reader detect the encoding from a byte order mark.
            using (StreamReader sr = new StreamReader(filePath, true))
            {
                var xml = XDocument.Load(sr);
                var md3Element = xml.Element("Md3FileConverterOptions");
                var md7Element = xml.Element("Md7FileConverterOptions");
                // A document has a single root, so at most one of the two lookups can match.
                if (md3Element == null && md7Element == null)
                {
                    throw new Exception("MD3 Options element is not exist!");
                }
                var reulst = new Md3FileConverterOptions();
                var md3OptionXElement = md3Element ?? md7Element;
                var md3Version = md3OptionXElement.Element("Md3Version");
                if (md3Version != null)
                {
                    // Integers are parsed with the current culture, unlike the double fields
                    // further down.
                    reulst.Md3Version = int.Parse(md3Version.Value);
                }

                var isCheck = md3OptionXElement.Element("IsCheck");
                if (isCheck != null)
                {
                    reulst.IsCheck = bool.Parse(isCheck.Value);
                }

                var outputPath = md3OptionXElement.Element("OutputPath");
                if (outputPath != null)
                {
                    reulst.OutputPath = outputPath.Value;
                }

                var systemClock = md3OptionXElement.Element("SystemClock");
                if (systemClock != null)
                {
                    reulst.SystemClock = int.Parse(systemClock.Value);
                }

                var timeBase = md3OptionXElement.Element("TimeBase");
                if (timeBase != null)
                {
                    reulst.TimeBase = double.Parse(timeBase.Value, CultureInfo.InvariantCulture);
                }

                var initialVolume = md3OptionXElement.Element("InitialVolume");
                if (initialVolume != null)
                {
                    reulst.InitialVolume = int.Parse(initialVolume.Value);
                }

                var gainIndex = md3OptionXElement.Element("GainIndex");
                if (gainIndex != null)
                {
                    reulst.GainIndex = int.Parse(gainIndex.Value);
                }

                var chipSeries = md3OptionXElement.Element("ChipSeries");
                if (chipSeries != null)
                {
                    // Enum.Parse is case-sensitive here and accepts either a member name or a
                    // numeric string.
                    reulst.ChipSeries = (ChipSeriesEnum)Enum.Parse(typeof(ChipSeriesEnum), chipSeries.Value);
                }

                var voiceOutputMode = md3OptionXElement.Element("VoiceOutputMode");
                if (voiceOutputMode != null)
                {
                    reulst.VoiceOutputMode = (VoiceOutputModeEnum)Enum.Parse(typeof(VoiceOutputModeEnum), voiceOutputMode.Value);
                }
                // Interpolation and IsDebug are always false after reading, whatever the file
                // contains.
                reulst.Interpolation = false;

                var isEncrypt = md3OptionXElement.Element("IsEncrypt");
                // A missing IsEncrypt element means true, while missing IsCrossFade and
                // IsLinearVelocity elements below mean false.
                reulst.IsEncrypt = isEncrypt == null || bool.Parse(isEncrypt.Value);

                reulst.IsDebug = false;

                var isCrossFade = md3OptionXElement.Element("IsCrossFade");
                reulst.IsCrossFade = isCrossFade != null && bool.Parse(isCrossFade.Value);

                var isLinearVelocity = md3OptionXElement.Element("IsLinearVelocity");
                reulst.IsLinearVelocity = isLinearVelocity != null && bool.Parse(isLinearVelocity.Value);

                // EnvelopeServiceTime is read from the MIDIServiceTime element and defaults to
                // 5.12 when that element is absent.
                var service = md3OptionXElement.Element("MIDIServiceTime");
                reulst.EnvelopeServiceTime = service == null ? 5.12 : double.Parse(service.Value, CultureInfo.InvariantCulture);
                return reulst;
            }
        }
    }
}
