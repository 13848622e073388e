/*
 * Loads a user XML file and extracts a four-part version plus a list of (file name, ROM size)
 * pairs. Read calls ReadProjectInfo for the version. It then adds one pair from the ProjectPath
 * node, followed by one pair for each Node child of the Voice section, in document order. Both
 * group readers go through the node-level GetValue, and Read rejects the whole file if any pair
 * has an empty name. Every failure is caught inside Read and returned as a null version with an
 * empty list.
 */
using Quaneno.Core;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Project;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using static Quaneno.Core.QuanenoRiffFileInfo;

namespace Quaneno.QSpeech.Core.Project
{
    internal class UserFileReader
    {
        /// <summary>
        /// The writer pair always sits at index 0 of the list, so a caller can tell it apart from
        /// the voice pairs by position. Because the catch swallows every exception, a missing file,
        /// malformed XML and a rejected entry all look the same to the caller.
        /// </summary>
        internal Tuple<QuanenoRiffFileVersion, List<Tuple<string, int>>> Read(string userFilePath)
        {
            try
            {
                var xmlDoc = new XmlDocument();
                xmlDoc.Load(userFilePath);
                List<Tuple<string, int>> filesOnUserFileList = new List<Tuple<string, int>>();

                var versionInfo = this.ReadProjectInfo(xmlDoc);
                filesOnUserFileList.Add(this.ReadWriterInformationGroup(xmlDoc));
                filesOnUserFileList.AddRange(this.ReadSectionGroup(xmlDoc));

                // An empty name covers three cases: songFile is missing, romSize is missing or not
                // parsable, or the ProjectPath node is absent. Any one of them discards all
                // entries.
                if (filesOnUserFileList.Where(file => string.IsNullOrEmpty(file.Item1)).Count() > 0)
                {
                    throw new FaultException<ErrorCode>(ErrorCode.E0002);
                }

                return Tuple.Create(versionInfo, filesOnUserFileList);
            }
            catch
            {
                return Tuple.Create<QuanenoRiffFileVersion, List<Tuple<string, int>>>(null, new List<Tuple<string, int>>());
            }
        }

        /// <summary>
        /// //Project matches the first Project element anywhere in the document. If there is none,
        /// every attribute reads as empty and the method throws. All four attributes must be
        /// present and parse, otherwise E0002 is thrown.
        /// </summary>
        private QuanenoRiffFileVersion ReadProjectInfo(XmlDocument xmlDocument)
        {
            System.Xml.XmlNode projectInformation = xmlDocument.DocumentElement.SelectSingleNode("//Project");

            var major = this.GetValue("productMajor", projectInformation);
            var minor = this.GetValue("productMinor", projectInformation);
            var build = this.GetValue("productNyBuild", projectInformation);
            var revision = this.GetValue("productRevision", projectInformation);

            int majorValue;
            int minorValue;
            int buildValue;
            int revisionValue;

            if (!string.IsNullOrEmpty(major) && StringUtils.TryParseInteger(major, out majorValue, 1024) &&
                !string.IsNullOrEmpty(minor) && StringUtils.TryParseInteger(minor, out minorValue, 1024) &&
                !string.IsNullOrEmpty(build) && StringUtils.TryParseInteger(build, out buildValue, 1024) &&
                !string.IsNullOrEmpty(revision) && StringUtils.TryParseInteger(revision, out revisionValue, 1024))
            {
                return new QuanenoRiffFileVersion(majorValue, minorValue, buildValue, revisionValue);
            }
            else
            {
                throw new FaultException<ErrorCode>(ErrorCode.E0002);
            }
        }

        private Tuple<string, int> ReadWriterInformationGroup(XmlDocument xmlDocument)
        {
            var writerInformationGroup = xmlDocument.DocumentElement.SelectSingleNode("//Node[@name='ProjectPath']");

            return this.GetValue(writerInformationGroup);
        }

        /// <summary>
        /// A missing Voice section, or one with no Node children, yields an empty list. Read
        /// accepts that, unlike a missing ProjectPath node.
        /// </summary>
        private List<Tuple<string, int>> ReadSectionGroup(XmlDocument xmlDocument)
        {
            List<Tuple<string, int>> filesOnSectionGroupList = new List<Tuple<string, int>>();
            var sectionGroup = xmlDocument.DocumentElement.SelectSingleNode("//Section[@name='Voice']");

            var voiceNodeList = sectionGroup?.SelectNodes("Node");
            if (voiceNodeList != null && voiceNodeList.Count > 0)
            {
                foreach (System.Xml.XmlElement voiceDateSet in voiceNodeList.OfType<System.Xml.XmlElement>())
                {
                    filesOnSectionGroupList.Add(this.GetValue(voiceDateSet));
                }
            }

            return filesOnSectionGroupList;
        }

        /// <summary>
        /// A node with songFile but no romSize returns ("", 0). A node with a parsable romSize but
        /// no songFile returns an empty name with the parsed size. Read rejects both.
        /// </summary>
        private Tuple<string, int> GetValue(System.Xml.XmlNode xmlElement)
        {
            var voiceFileName = this.GetValue("songFile", xmlElement);
            var voiceRomSize = this.GetValue("romSize", xmlElement);
            int voiceRomSizeValue;

            if (!string.IsNullOrEmpty(voiceRomSize) && StringUtils.TryParseInteger(voiceRomSize, out voiceRomSizeValue, 1024))
            {
                return Tuple.Create(voiceFileName, voiceRomSizeValue);
            }

            return Tuple.Create(string.Empty, 0);
        }

        /// <summary>
        /// Returns string.Empty when the node is null or lacks the attribute, so callers test for
        /// empty rather than for null.
        /// </summary>
        private string GetValue(string name, System.Xml.XmlNode xmlElement)
        {
            return ((System.Xml.XmlElement)xmlElement)?.GetAttributeNode(name: name ?? "")?.Value ?? string.Empty;
        }
    }
}
