/*
 * Reads and writes an XML custom config whose "Custom" root holds a FormatVersion element and an
 * ICBodyGroup of ICBody entries, and maps these to a CustomConfigInfo holding a ChipData list.
 * Read checks that the file exists, then checks the root and the format version, and rejects files
 * whose major version is greater than this class's own. Write builds the same structure from
 * Version and the chip list and saves it as indented UTF-8 without a byte order mark. The read and
 * write helpers mirror each other: each ICBody has a Name attribute and Option children with
 * Name/Value pairs "Mapping" and "UdrSize". Failures come back as an Error result or false rather
 * than as exceptions.
 */
using Quaneno.Bin.UpdateableResource.Data.Option;
using Quaneno.Bin.UpdateableResource.Data.Version;
using Quaneno.Bin.UpdateableResource.Enum;
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace Quaneno.Bin.UpdateableResource.File.CustomConfig
{
    /// <summary>
    /// Class for reading UDR custom config file
    /// </summary>
    public class CustomConfigFile : IFile
    {
        /// <summary>
        /// Written as the FormatVersion Name. Read requires a non-empty Name there but does not
        /// compare it with this value.
        /// </summary>
        private const string FileName = "DALVETOR Custom Config";
        /// <summary>
        /// A new VersionData is built on each access. Its major value, 1, is the highest that Read
        /// accepts.
        /// </summary>
        public VersionData Version => new VersionData { Name = FileName, Version = new System.Version(1, 0, 0, 0) };

        /// <summary>
        /// Load the config file.
        /// </summary>
        /// <param name="filePath">Save path of file to load. (path must include file name and extensions)</param>
        /// <param name="parameter">Information required to save the configuration file.</param>
        /// <returns></returns>
        public IFileResult Read(string filePath, object parameter = null)
        {
            try
            {
                string path = filePath;
                // Each FaultException<string> thrown here carries the text that the matching catch
                // returns through its Code.
                if (!System.IO.File.Exists(path))
                {
                    throw new FaultException<string>(path + " file is not exist!");
                }
                // A missing file is checked first. Malformed XML makes Load throw, and the general
                // catch reports it as "doesn't support!".
                XElement customElement = XDocument.Load(path).Element("Custom");
                if (customElement == null)
                {
                    throw new FaultException<string>(path + " doesn't support!");
                }

                VersionData projectFormatVersion = ReadFormatVersion(customElement);
                // ReadFormatVersion returns null when the element, its Name, or any of the four
                // numeric attributes is missing or not an integer.
                if (projectFormatVersion == null || projectFormatVersion.Version == null)
                {
                    throw new FaultException<string>(path + " doesn't support!");
                }
                // Only the major number is compared. For example, a 2.0 file is rejected but 1.5
                // is accepted.
                if (projectFormatVersion.Version.Major > Version.Version.Major)
                {
                    throw new FaultException<string>(path + " is created in a newer version not supported by the current version.");
                }
                // Malformed ICBody entries are skipped rather than failing the read, so the list
                // may be shorter than the file's entries.
                List<ChipData> chipInfoList = ReadIcBodyList(customElement);
                CustomConfigInfo customInfo = new CustomConfigInfo
                {
                    FilePath = path,
                    ChipList = chipInfoList
                };
                return new CustomConfigResult
                {
                    ResultType = ResultType.Success,
                    FileInfo = customInfo
                };
            }
            catch (FaultException<string> ce)
            {
                string message = ce.Code;
                return new CustomConfigResult
                {
                    ResultType = ResultType.Error,
                    Message = message,
                    FileInfo = null
                };
            }
            catch (Exception ex)
            {
                // The exception text is not used. The result carries only a generic message built
                // from the path.
                var message = ex.Message;
                return new CustomConfigResult
                {
                    ResultType = ResultType.Error,
                    Message = $"{filePath} doesn't support!",
                    FileInfo = null
                };
            }
        }
        /// <summary>
        /// Save the configuration File.
        /// </summary>
        /// <param name="message">Message during configuration file storage.</param>
        /// <param name="fileInfo">Information on the configuration files to be saved.</param>
        /// <returns></returns>
        public bool Write(Action<string> message, IFileInfo fileInfo)
        {
            try
            {
                // A wrong info type is reported through the callback. A null callback throws
                // inside the try, so the method returns false.
                if (fileInfo is not CustomConfigInfo customConfig)
                {
                    message("fileInfo type error!");
                    return false;
                }
                VersionData versionData = Version;
                XElement fileVersionElement = FileVersionElement(versionData);
                // A null ChipList makes ToList throw, and the catch turns that into false.
                XElement icBodyGroupElment = IcBodyGroupElement(customConfig);
                string path = customConfig.FilePath;
                XElement customElement = new XElement("Custom");
                customElement.Add(fileVersionElement);
                customElement.Add(icBodyGroupElment);

                // Creates or overwrites the file at path. UTF8Encoding(false) writes no byte order
                // mark.
                using (XmlTextWriter writer = new XmlTextWriter(path, new UTF8Encoding(false)))
                {
                    writer.Formatting = Formatting.Indented;
                    XDocument xDoc = new XDocument(customElement);
                    xDoc.Save(writer);
                }
                return true;
            }
            catch (Exception)
            {
                // Every failure, I/O included, gives false with no message.
                return false;
            }
        }

        #region Read file
        /// <summary>
        /// Read the file format version.
        /// </summary>
        /// <param name="projectElement"></param>
        /// <returns></returns>
        private VersionData ReadFormatVersion(XElement projectElement)
        {
            return ReadVersionData(projectElement, "FormatVersion");
        }
        /// <summary>
        /// Read the version information
        /// </summary>
        /// <param name="projectElement"></param>
        /// <param name="elementName"></param>
        /// <returns></returns>
        private VersionData ReadVersionData(XElement projectElement, string elementName)
        {
            XElement formatVersionElement = projectElement.Element(elementName);
            if (formatVersionElement == null)
            {
                return null;
            }
            var name = formatVersionElement.Attribute("Name")?.Value;
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            var majorValue = formatVersionElement.Attribute("Major")?.Value;
            var minorValue = formatVersionElement.Attribute("Minor")?.Value;
            var buildValue = formatVersionElement.Attribute("Build")?.Value;
            var revisionValue = formatVersionElement.Attribute("Revision")?.Value;
            // All four attributes must parse as integers, or the whole version is treated as
            // missing.
            if (!int.TryParse(majorValue, out int major) || !int.TryParse(minorValue, out int minor)
                || !int.TryParse(buildValue, out int build) || !int.TryParse(revisionValue, out int revision))
            {
                return null;
            }
            // System.Version rejects negative parts, so a negative build or revision is clamped to
            // 0 (for example, Build="-1" becomes 0). A negative major or minor still throws, and
            // Read's general catch handles it.
            build = build < 0 ? 0 : build;
            revision = revision < 0 ? 0 : revision;
            var version = new System.Version(major, minor, build, revision);
            return new VersionData
            {
                Name = name,
                Version = version,
            };
        }
        /// <summary>
        /// Read ICBody from file
        /// </summary>
        /// <param name="projectElement"></param>
        /// <returns></returns>
        private List<ChipData> ReadIcBodyList(XElement projectElement)
        {
            List<ChipData> chipDataList = new List<ChipData>();
            // With no ICBodyGroup, an empty list is returned and Read still succeeds.
            XElement groupElement = projectElement?.Element("ICBodyGroup");
            if (groupElement == null)
            {
                return chipDataList;
            }
            foreach (var element in groupElement.Elements("ICBody"))
            {
                try
                {
                    var icBodyName = element.Attribute("Name")?.Value;
                    if (string.IsNullOrEmpty(icBodyName))
                    {
                        continue;
                    }
                    // Enum.TryParse also accepts numeric strings, so a number in Name can parse
                    // even if it does not match a named MaskRomId value.
                    if (!System.Enum.TryParse(icBodyName, out MaskRomId icBody))
                    {
                        continue;
                    }
                    string mappingId = GetReadElementValue(element, "Mapping", "Option");
                    // A missing or non-numeric UdrSize becomes 0. A missing Mapping leaves
                    // MappingId null.
                    var isUdrSize = long.TryParse(GetReadElementValue(element, "UdrSize", "Option"), out long udrSize);
                    ChipData chipData = new ChipData
                    {
                        IcBody = icBody,
                        MappingId = mappingId,
                        UdrSize = isUdrSize ? udrSize : 0
                    };
                    chipDataList.Add(chipData);
                }
                catch (Exception)
                {
                }
            }
            return chipDataList;
        }
        /// <summary>
        /// Read detail element from <paramref name="groupeElement"/>
        /// </summary>
        /// <param name="groupeElement"></param>
        /// <param name="name"></param>
        /// <param name="elementName"></param>
        /// <returns></returns>
        private string GetReadElementValue(XElement groupeElement, string name, string elementName)
        {
            // Elements never returns null on a real element, so this check only catches a null
            // groupeElement.
            var elements = groupeElement?.Elements(elementName);
            if (elements == null)
            {
                return null;
            }
            foreach (var element in elements)
            {
                var elementName_temp = element.Attribute("Name")?.Value;
                // The first Option whose Name matches wins, and later duplicates are ignored.
                if (string.IsNullOrEmpty(elementName_temp) || elementName_temp != name)
                {
                    continue;
                }
                return element.Attribute("Value")?.Value;
            }
            return null;
        }

        #endregion

        #region Write file

        /// <summary>
        /// Create format version XElement
        /// </summary>
        /// <param name="versionData"></param>
        /// <returns></returns>
        private XElement FileVersionElement(VersionData versionData)
        {
            var formatName = versionData.Name;
            var formatVersion = versionData.Version;
            // The attributes match what ReadVersionData parses, so a written file reads back with
            // the same version.
            XElement projectFormatVersion = new XElement("FormatVersion",
                new XAttribute("Name", formatName ?? ""),
                new XAttribute("Major", formatVersion.Major),
                new XAttribute("Minor", string.Format("{0:00}", formatVersion.Minor)),
                new XAttribute("Build", formatVersion.Build),
                new XAttribute("Revision", formatVersion.Revision));
            return projectFormatVersion;
        }
        /// <summary>
        /// Create IcBody element list to save
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        private XElement IcBodyGroupElement(CustomConfigInfo info)
        {
            var icBodyList = info.ChipList.ToList();
            XElement icBodyGroupElement = new XElement("ICBodyGroup");
            foreach (var icBody in icBodyList)
            {
                // A null UdrSize is written as an empty Value, which fails long.TryParse on read
                // and comes back as 0.
                XElement bodyElement = new XElement("ICBody",
                    new XAttribute("Name", icBody.IcBody.ToString()),
                    GetWriteElementValue("Mapping", icBody.MappingId ?? string.Empty, "Option"),
                    GetWriteElementValue("UdrSize", icBody.UdrSize?.ToString() ?? string.Empty, "Option"));
                icBodyGroupElement.Add(bodyElement);
            }
            return icBodyGroupElement;
        }
        /// <summary>
        /// Write option setting value
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <param name="elementName"></param>
        /// <returns></returns>
        private XElement GetWriteElementValue(string name, string value, string elementName)
        {
            // Builds one Option-style element. It is the write-side counterpart of
            // GetReadElementValue.
            return new XElement(elementName,
                new XAttribute("Name", name),
                new XAttribute("Value", value));
        }

        #endregion
    }
}
