/*
 * Stores the tool's settings as an XML file next to the executable and keeps that file encrypted
 * on disk. Save writes a ToolConfig root whose child elements carry all values as attributes,
 * closes the writer, and then encrypts the file in place. Load asks FileUtility to decrypt into a
 * path it returns, reads the attributes case-insensitively into a new ToolConfigFile, and passes
 * that path to FileUtility.DeleteFile on every exit. Save and Load must agree on attribute names,
 * culture formats and converters such as the enum descriptions, OscillatorService for LVR and
 * SpeakerService for the speaker. IsDefaultConfig reads the file as plain text without decrypting
 * it.
 */
using Mp3Like.Data;
using Quaneno.Mp3Like.Core.Data;
using Quaneno.Mp3Like.Core.Enums;
using Quaneno.Mp3Like.Core.Utils;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Mp3Like.Service
{
    class ToolConfigService
    {
        /// <summary>
        /// Built by plain string concatenation. Save writes and encrypts this file, Load decrypts
        /// it, and IsDefaultConfig reads it raw; the private setter leaves only this class able to
        /// move it.
        /// </summary>
        public string FilePath { get; private set; } = AppDomain.CurrentDomain.BaseDirectory + @"\tool.config";

        /// <summary>
        /// tool config is null or has no content
        /// </summary>
        public bool IsDefaultConfig
        {
            get
            {
                // The file is read without decryption, so only its line structure matters. A file
                // holding two empty lines gives true, but a line containing a single space counts
                // as content, because IsNullOrEmpty does not trim.
                try
                {
                    StreamReader _streamReader = new StreamReader(this.FilePath);
                    bool _isDefaultConfig = true;
                    while (!_streamReader.EndOfStream)
                    {
                        if (!string.IsNullOrEmpty(_streamReader.ReadLine()))
                        {
                            _isDefaultConfig = false;
                            break;
                        }
                    }
                    _streamReader.Close();
                    return _isDefaultConfig;
                }
                catch (Exception)
                {
                    // A missing or unreadable file lands here, so a first run with no file is
                    // reported as default rather than as an error.
                    return true;
                }
            }
        }

        /// <summary>
        /// Load Tool Config from file
        /// </summary>
        public ToolConfigFile Load()
        {
            string fileNamePath = string.Empty;
            // The constructor defaults matter twice: ProductName and FileVersion are the values
            // the file is compared against, and every early return of toolConfig hands back those
            // defaults plus any attributes already read.
            ToolConfigFile toolConfig = new ToolConfigFile();

            // Any exception from decryption or parsing, for example one bad number in any section,
            // aborts the whole load and gives null rather than a partly filled object.
            try
            {
                //Decrypt tool config file
                FileUtility.DecryptFile(this.FilePath, out fileNamePath);

                FileInfo fileInfo = new FileInfo(fileNamePath);
                // An empty decrypted file yields the default object, not null, so callers can tell
                // it apart from a file for another product.
                if (fileInfo.Length == 0)
                {
                    return toolConfig;
                }

                // If the root element has another name, Element returns null, root?. leaves
                // _rootAttributes null, _isProductMatch stays false, and the method returns null.
                XElement root = XDocument.Load(fileNamePath).Element("ToolConfig");

                //read root attribute
                bool _isProductMatch = false;

                // Attributes are handled in document order, and Save writes product, version,
                // fileversion in that order. A file written by a newer tool therefore reaches the
                // fileversion return after ProductVersion has already been overwritten. If
                // fileversion came before product, that return would skip the product check.
                var _rootAttributes = root?.Attributes();
                if (_rootAttributes != null)
                {
                    foreach (var _attribute in _rootAttributes)
                    {
                        if (string.Compare(_attribute.Name.LocalName, "product", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            if (string.Compare(_attribute.Value, toolConfig.ProductName, StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                _isProductMatch = true;
                            }
                        }
                        else if (string.Compare(_attribute.Name.LocalName, "version", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            toolConfig.ProductVersion = _attribute.Value;
                        }
                        else if (string.Compare(_attribute.Name.LocalName, "fileversion", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            //Skip to read if config file is a newer version
                            if (float.Parse(_attribute.Value, NumberStyles.Float, new CultureInfo("zh-TW")) > toolConfig.FileVersion)
                            {
                                return toolConfig;
                            }
                        }
                    }
                }

                //Skip to read if config is other product.
                if (!_isProductMatch)
                {
                    // A missing product attribute has the same result as a mismatched one. Null
                    // here is distinct from the default object returned for an empty or newer
                    // file.
                    return null;
                }

                //read Information element
                var _informationAttributes = root.Element("Informations")?.Attributes();
                if (_informationAttributes != null)
                {
                    foreach (var _element in _informationAttributes)
                    {
                        if (string.Compare(_element.Name.LocalName, "ToolName", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            // Only ToolName keeps its default when the attribute is empty; the
                            // other fields below take an empty string as given.
                            if (!string.IsNullOrEmpty(_element.Value))
                            {
                                toolConfig.ToolName = _element.Value;
                            }
                        }
                        else if (string.Compare(_element.Name.LocalName, "Company", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            toolConfig.Company = _element.Value;
                        }
                        else if (string.Compare(_element.Name.LocalName, "Mail", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            toolConfig.Mail = _element.Value;
                        }
                        else if (string.Compare(_element.Name.LocalName, "Web", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            toolConfig.Web = _element.Value;
                        }
                        else if (string.Compare(_element.Name.LocalName, "Title", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            toolConfig.Title = _element.Value;
                        }
                        else if (string.Compare(_element.Name.LocalName, "ID", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            toolConfig.Id = _element.Value;
                        }
                        else if (string.Compare(_element.Name.LocalName, "PassWord", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            toolConfig.Password = _element.Value;
                        }
                    }
                }

                //read ImportSettings element
                var _importSettingsAttributes = root.Element("ImportSettings")?.Attributes();
                if (_importSettingsAttributes != null)
                {
                    foreach (var _element in _importSettingsAttributes)
                    {
                        // Several attribute names differ from the enum members they fill (NY4 to
                        // Ny4A, NY5BC to Ny5A, VALRATRA to Ny7A). Save writes the same pairs, so a
                        // rename must change both methods together.
                        if (string.Compare(_element.Name.LocalName, "NY2", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            toolConfig.ProjectFilePath[NyChipFamily.Ny2A] = _element.Value;
                        }
                        else if (string.Compare(_element.Name.LocalName, "NY3B", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            toolConfig.ProjectFilePath[NyChipFamily.Ny3B] = _element.Value;
                        }
                        else if (string.Compare(_element.Name.LocalName, "NY4", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            toolConfig.ProjectFilePath[NyChipFamily.Ny4A] = _element.Value;
                        }
                        else if (string.Compare(_element.Name.LocalName, "NY5BC", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            toolConfig.ProjectFilePath[NyChipFamily.Ny5A] = _element.Value;
                        }
                        else if (string.Compare(_element.Name.LocalName, "IxbeZo", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            toolConfig.ProjectFilePath[NyChipFamily.IxbeZo] = _element.Value;
                        }
                        else if (string.Compare(_element.Name.LocalName, "NY6", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            toolConfig.ProjectFilePath[NyChipFamily.Ny6A] = _element.Value;
                        }
                        else if (string.Compare(_element.Name.LocalName, "VALRATRA", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            toolConfig.ProjectFilePath[NyChipFamily.Ny7A] = _element.Value;
                        }
                        else if (string.Compare(_element.Name.LocalName, "NX1", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            toolConfig.ProjectFilePath[NyChipFamily.Nx1A] = _element.Value;
                        }
                        else if (string.Compare(_element.Name.LocalName, "NX1EF", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            toolConfig.ProjectFilePath[NyChipFamily.Nx1EF] = _element.Value;
                        }
                    }
                }

                //read OscillatorSettings element
                var _oscillatorAttributes = root.Element("OscillatorSettings")?.Attributes();
                if (_oscillatorAttributes != null)
                {
                    foreach (var _element in _oscillatorAttributes)
                    {
                        if (string.Compare(_element.Name.LocalName, "HighClockFrequency", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            // The text is matched against enum descriptions, which is the inverse
                            // of EnumUtils.GetString used by Save for the same attribute.
                            var _highClockFrequency = EnumUtils.GetValueFromDescription<HighClockFrequencyType>(_element.Value);
                            toolConfig.HighClockFrequency = _highClockFrequency;
                        }
                        else if (string.Compare(_element.Name.LocalName, "LVR", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            // Parsed with the current culture, matching Save, which writes this
                            // value with Convert.ToString and no culture. LvrTypeConvert is used
                            // in both directions, number to enum here and enum to number in Save.
                            var _lvr = OscillatorService.LvrTypeConvert(double.Parse(_element.Value));
                            toolConfig.Lvr = _lvr;
                        }
                    }
                }

                //read QualitySettings element
                var _qualityAttributes = root.Element("QualitySettings")?.Attributes();
                if (_qualityAttributes != null)
                {
                    foreach (var _element in _qualityAttributes)
                    {
                        if (string.Compare(_element.Name.LocalName, "High", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            // These are read with zh-TW integer rules and written by Save with the
                            // current culture. Plain digits such as "16000" parse the same either
                            // way, since group separators are not allowed by NumberStyles.Integer.
                            toolConfig.HighSampleRate = int.Parse(_element.Value, NumberStyles.Integer, new CultureInfo("zh-TW"));
                        }
                        else if (string.Compare(_element.Name.LocalName, "Middle", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            toolConfig.MiddleSampleRate = int.Parse(_element.Value, NumberStyles.Integer, new CultureInfo("zh-TW"));
                        }
                        else if (string.Compare(_element.Name.LocalName, "Low", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            toolConfig.LowSampleRate = int.Parse(_element.Value, NumberStyles.Integer, new CultureInfo("zh-TW"));
                        }
                    }
                }

                //read BandwidthSettings element
                var _bandwidthAttributes = root.Element("BandwidthSettings")?.Attributes();
                if (_bandwidthAttributes != null)
                {
                    foreach (var _element in _bandwidthAttributes)
                    {
                        if (string.Compare(_element.Name.LocalName, "HighBandwidth", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            // Save writes bandwidths with the invariant culture, whose period
                            // decimal separator zh-TW shares, so "3.5" reads back as 3.5.
                            toolConfig.HighBandwidth = double.Parse(_element.Value, NumberStyles.Float, new CultureInfo("zh-TW"));
                        }
                        else if (string.Compare(_element.Name.LocalName, "MiddleBandwidth", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            toolConfig.MiddleBandwidth = double.Parse(_element.Value, NumberStyles.Float, new CultureInfo("zh-TW"));
                        }
                        else if (string.Compare(_element.Name.LocalName, "LowBandwidth", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            toolConfig.LowBandwidth = double.Parse(_element.Value, NumberStyles.Float, new CultureInfo("zh-TW"));
                        }
                    }
                }

                //read SpiEncoderSettings element
                var _spiEncoderAttributes = root.Element("SpiEncoderSettings")?.Attributes();
                if (_spiEncoderAttributes != null)
                {
                    foreach (var _element in _spiEncoderAttributes)
                    {
                        if (string.Compare(_element.Name.LocalName, "SpiVoiceSentence", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            // Enum.Parse is case-sensitive here and accepts a member name or a
                            // numeric string. Save writes the member name through
                            // Convert.ToString, and an unknown name throws, which makes Load
                            // return null.
                            SpiVoiceSentenceType _spiVoiceSentence =
                                (SpiVoiceSentenceType)Enum.Parse(typeof(SpiVoiceSentenceType), _element.Value);
                            toolConfig.SpiVoiceSentence = _spiVoiceSentence;
                        }
                    }
                }

                //read QBassSettings element
                var _qBassAttributes = root.Element("QBassSettings")?.Attributes();
                if (_qBassAttributes != null)
                {
                    foreach (var _element in _qBassAttributes)
                    {
                        if (string.Compare(_element.Name.LocalName, "IsEnable", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            // TryParse leaves result false on bad input, so a malformed value
                            // turns the feature off instead of failing the load. Save writes
                            // "True" or "False", and both parse.
                            bool.TryParse(_element.Value, out bool result);
                            toolConfig.IsQBassEnabled = result;
                        }
                    }
                }

                // TryMeSettings follows the same pattern as QBassSettings: an unparsable value
                // turns the feature off.
                var _tryMeAttributes = root.Element("TryMeSettings")?.Attributes();
                if (_tryMeAttributes != null)
                {
                    foreach (var element in _tryMeAttributes)
                    {
                        if (string.Compare(element.Name.LocalName, "IsEnable", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            bool.TryParse(element.Value, out bool result);
                            toolConfig.IsTryMeEnable = result;
                        }
                    }
                }

                //read SpeakerSettings element
                var _speakerAttributes = root.Element("SpeakerSettings")?.Attributes();
                if (_speakerAttributes != null)
                {
                    // The speaker is stored as its physical properties, not as a type name.
                    // Properties missing from the element keep the SpeakerContent defaults before
                    // being mapped back to a type.
                    SpeakerContent _speakerContent = new SpeakerContent();
                    foreach (var _element in _speakerAttributes)
                    {
                        if (string.Compare(_element.Name.LocalName, "MinSize", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            _speakerContent.MinSize = int.Parse(_element.Value, NumberStyles.Integer, new CultureInfo("zh-TW"));
                        }
                        else if (string.Compare(_element.Name.LocalName, "MaxSize", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            _speakerContent.MaxSize = int.Parse(_element.Value, NumberStyles.Integer, new CultureInfo("zh-TW"));
                        }
                        else if (string.Compare(_element.Name.LocalName, "Watt", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            // Written with the invariant culture by Save; zh-TW parses the same
                            // period decimal.
                            _speakerContent.Watt = float.Parse(_element.Value, NumberStyles.Float, new CultureInfo("zh-TW"));
                        }
                        else if (string.Compare(_element.Name.LocalName, "Magnet", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            // Magnet, Frame and Diaphragm are enum names written by
                            // Convert.ToString in Save. A name that is not defined throws and
                            // makes the whole load return null.
                            _speakerContent.MagnetType = (MagnetTypes)Enum.Parse(typeof(MagnetTypes), _element.Value);
                        }
                        else if (string.Compare(_element.Name.LocalName, "Frame", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            _speakerContent.FrameType = (FrameTypes)Enum.Parse(typeof(FrameTypes), _element.Value);
                        }
                        else if (string.Compare(_element.Name.LocalName, "Diaphragm", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            _speakerContent.DiaphragmType = (DiaphragmTypes)Enum.Parse(typeof(DiaphragmTypes), _element.Value);
                        }
                    }
                    // GetSpeakerType is the reverse of the GetSpeakerContent call in Save, so the
                    // two SpeakerService methods must stay consistent for the speaker to
                    // round-trip.
                    toolConfig.Speaker = (new SpeakerService()).GetSpeakerType(_speakerContent);
                }
            }
            catch (Exception)
            {
                // The decrypted copy is passed to DeleteFile here before null is returned. The
                // finally block below passes it again, and that block also runs on every early
                // return inside the try.
                FileUtility.DeleteFile(fileNamePath);
                return null;
            }
            finally
            {
                FileUtility.DeleteFile(fileNamePath);
            }
            // Reached only after every present section parsed without an exception.
            return toolConfig;
        }


        /// <summary>
        /// Save tool config to file
        /// </summary>
        /// <param name="config">tool config</param>
        /// <returns>result</returns>
        public bool Save(ToolConfigFile config)
        {
            // Only the reference is assigned, so the caller's object is read directly.
            ToolConfigFile _toolConfig = config;

            try
            {
                var _settings = new XmlWriterSettings { Indent = true, IndentChars = "    " };
                // The plain XML is written straight to FilePath and only becomes encrypted at the
                // end of the try block, after the writer is closed.
                XmlWriter writer = XmlWriter.Create(this.FilePath, _settings);

                writer.WriteStartElement("ToolConfig");

                //write root attribute
                writer.WriteAttributeString("product", _toolConfig.ProductName);
                writer.WriteAttributeString("version", _toolConfig.ProductVersion);
                // One decimal place in the invariant culture, e.g. a FileVersion of 2 is written
                // as "2.0". Load compares this value against its own FileVersion to reject files
                // from newer versions.
                writer.WriteAttributeString("fileversion", _toolConfig.FileVersion.ToString("F1", CultureInfo.InvariantCulture));

                //Append the schema location to the document
                writer.WriteStartAttribute("xsi", "noNamespaceSchemaLocation");
                writer.WriteString("ToolConfig.xsd");
                writer.WriteEndAttribute();

                //write Information element
                writer.WriteStartElement("Informations");
                writer.WriteAttributeString("ToolName", _toolConfig.ToolName);
                writer.WriteAttributeString("Company", _toolConfig.Company);
                writer.WriteAttributeString("Mail", _toolConfig.Mail);
                writer.WriteAttributeString("Web", _toolConfig.Web);
                writer.WriteAttributeString("Title", _toolConfig.Title);
                writer.WriteAttributeString("ID", _toolConfig.Id);
                writer.WriteAttributeString("PassWord", _toolConfig.Password);
                writer.WriteEndElement();

                //write ImportSetting element
                writer.WriteStartElement("ImportSettings");
                // The attribute names and chip families here must mirror the ImportSettings branch
                // in Load exactly.
                writer.WriteAttributeString("NY2", _toolConfig.ProjectFilePath[NyChipFamily.Ny2A]);
                writer.WriteAttributeString("NY3B", _toolConfig.ProjectFilePath[NyChipFamily.Ny3B]);
                writer.WriteAttributeString("NY4", _toolConfig.ProjectFilePath[NyChipFamily.Ny4A]);
                writer.WriteAttributeString("NY5BC", _toolConfig.ProjectFilePath[NyChipFamily.Ny5A]);
                writer.WriteAttributeString("IxbeZo", _toolConfig.ProjectFilePath[NyChipFamily.IxbeZo]);
                writer.WriteAttributeString("NY6", _toolConfig.ProjectFilePath[NyChipFamily.Ny6A]);
                writer.WriteAttributeString("VALRATRA", _toolConfig.ProjectFilePath[NyChipFamily.Ny7A]);
                writer.WriteAttributeString("NX1", _toolConfig.ProjectFilePath[NyChipFamily.Nx1A]);
                writer.WriteAttributeString("NX1EF", _toolConfig.ProjectFilePath[NyChipFamily.Nx1EF]);
                writer.WriteEndElement();

                //write QualitySetting element
                writer.WriteStartElement("QualitySettings");
                // Written with the current culture via Convert.ToString; Load reads them back with
                // zh-TW integer parsing.
                writer.WriteAttributeString("High", Convert.ToString(_toolConfig.HighSampleRate));
                writer.WriteAttributeString("Middle", Convert.ToString(_toolConfig.MiddleSampleRate));
                writer.WriteAttributeString("Low", Convert.ToString(_toolConfig.LowSampleRate));
                writer.WriteEndElement();

                //write OscillatorSettings element
                writer.WriteStartElement("OscillatorSettings");
                // The enum is written by its description, which Load turns back into the enum with
                // GetValueFromDescription.
                writer.WriteAttributeString("HighClockFrequency", EnumUtils.GetString(_toolConfig.HighClockFrequency));
                // The enum is turned back into its numeric LVR value, which Load parses and
                // converts again with the other LvrTypeConvert overload.
                writer.WriteAttributeString("LVR", Convert.ToString(OscillatorService.LvrTypeConvert(_toolConfig.Lvr)));
                writer.WriteEndElement();

                //write BandwidthSettings element
                writer.WriteStartElement("BandwidthSettings");
                // The invariant culture keeps a period decimal separator regardless of machine
                // settings, matching the zh-TW parse in Load.
                writer.WriteAttributeString("HighBandwidth", Convert.ToString(_toolConfig.HighBandwidth, CultureInfo.InvariantCulture));
                writer.WriteAttributeString("MiddleBandwidth", Convert.ToString(_toolConfig.MiddleBandwidth, CultureInfo.InvariantCulture));
                writer.WriteAttributeString("LowBandwidth", Convert.ToString(_toolConfig.LowBandwidth, CultureInfo.InvariantCulture));
                writer.WriteEndElement();

                //write SpiEncoderSettings element
                writer.WriteStartElement("SpiEncoderSettings");
                // Writes the enum member name, the form Enum.Parse in Load expects.
                writer.WriteAttributeString("SpiVoiceSentence", Convert.ToString(_toolConfig.SpiVoiceSentence));
                writer.WriteEndElement();

                //write QBassSettings element
                writer.WriteStartElement("QBassSettings");
                // Convert.ToString on a bool yields "True" or "False", both accepted by
                // bool.TryParse in Load.
                writer.WriteAttributeString("IsEnable", Convert.ToString(_toolConfig.IsQBassEnabled));
                writer.WriteEndElement();

                //write TryMeSettings element
                writer.WriteStartElement("TryMeSettings");
                writer.WriteAttributeString("IsEnable", Convert.ToString(_toolConfig.IsTryMeEnable));
                writer.WriteEndElement();

                //write SpeakerSettings element
                SpeakerService _speakerService = new SpeakerService();
                // The stored speaker type is expanded into its properties so that Load can rebuild
                // it with GetSpeakerType.
                SpeakerContent _speaker = _speakerService.GetSpeakerContent(_toolConfig.Speaker);
                writer.WriteStartElement("SpeakerSettings");
                writer.WriteAttributeString("MinSize", Convert.ToString(_speaker.MinSize));
                writer.WriteAttributeString("MaxSize", Convert.ToString(_speaker.MaxSize));
                writer.WriteAttributeString("Watt", Convert.ToString(_speaker.Watt, CultureInfo.InvariantCulture));
                writer.WriteAttributeString("Magnet", Convert.ToString(_speaker.MagnetType));
                writer.WriteAttributeString("Frame", Convert.ToString(_speaker.FrameType));
                writer.WriteAttributeString("Diaphragm", Convert.ToString(_speaker.DiaphragmType));
                writer.WriteEndElement();

                // Closes the ToolConfig root. Flush and Close must finish before EncryptFile,
                // which works on the file at FilePath and needs the complete XML on disk.
                writer.WriteEndElement();
                writer.Flush();
                writer.Close();

                //Encrypt tool config file
                FileUtility.EncryptFile(this.FilePath);
                return true;
            }
            catch (Exception)
            {
                // Any exception from writing, speaker lookup or encryption is swallowed and
                // reported only as false.
                return false;
            }
        }
    }
}
