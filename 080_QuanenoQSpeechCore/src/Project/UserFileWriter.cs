/*
 * Writes a small XML summary of a built project to a stream. It holds a Project root with the
 * product version, an InformationGroup with the MD5 result for the project file and the used ROM
 * size, and a SectionGroup with one node per voice section giving its MD5 result and ROM size.
 * Writer first creates a fresh XmlDocument in XmlDoc, and every helper builds its elements from
 * that document, so the helpers work only after that step.
 */
using Quaneno.QSpeech.Build;
using Quaneno.QSpeech.Core.Factory;
using System.IO;
using System.Xml;

namespace Quaneno.QSpeech.Core.Project
{
    class UserFileWriter
    {
        protected XmlDocument XmlDoc { get; private set; }

        internal void Writer(Stream stream, string projectFilePath, QSpeechProject qSpeechProject, BuildResult result)
        {
            try
            {
                // Replacing XmlDoc on each call keeps nodes from an earlier write out of the new
                // document.
                XmlDoc = new XmlDocument();

                var projectInfo = this.WriterProjectInfo(
                    BinFileFactory.QuanenoProductVersion.Major,
                    BinFileFactory.QuanenoProductVersion.Minor,
                    BinFileFactory.QuanenoProductVersion.Build,
                    BinFileFactory.QuanenoProductVersion.Revision);
                // WriterProjectInfo has already appended the XML declaration, so the Project root
                // is added after it, as the document requires.
                XmlDoc.AppendChild(projectInfo);

                projectInfo.AppendChild(
                    this.WriterInformationGroup(projectFilePath, result));
                projectInfo.AppendChild(
                    this.WriterSectionGroup(qSpeechProject.VoiceSection.Items));

                // Save runs only after the whole tree is built. An exception anywhere before it,
                // such as from an MD5 calculation, leaves the stream unwritten and is swallowed by
                // the catch below.
                XmlDoc.Save(stream);
            }
            catch
            {
                // 不知道了不做處理
            }
        }

        private XmlElement WriterInformationGroup(string projectFilePath, BuildResult result)
        {
            XmlElement document = XmlDoc.CreateElement("InformationGroup");
            XmlElement node = XmlDoc.CreateElement("Node");
            WriterAttribute(node, "name", "ProjectPath");
            WriterAttribute(node, "songFile", FileFactory.CalculateMD5Crypto(projectFilePath));
            // The ROM size is converted with string.Format, so a value of 1024 becomes the
            // attribute text "1024".
            WriterAttribute(node, "romSize", string.Format("{0}", result.UsedROMSize));

            document.AppendChild(node);
            return document;
        }

        private XmlElement WriterSectionGroup(System.Collections.ObjectModel.ObservableCollection<NY3Section> sections)
        {
            XmlElement document = XmlDoc.CreateElement("SectionGroup");
            document.AppendChild(this.WriterVoiceSection(sections));
            return document;
        }

        private XmlElement WriterVoiceSection(System.Collections.ObjectModel.ObservableCollection<NY3Section> sections)
        {
            XmlElement document = XmlDoc.CreateElement("Section");
            this.WriterAttribute(document, "name", "Voice");
            foreach (var section in sections)
            {
                XmlElement node = XmlDoc.CreateElement("Node");
                // The node stores the MD5 result for the section's Path.Value rather than the path
                // itself, and it has no name attribute, unlike the project node.
                this.WriterAttribute(node, "songFile", FileFactory.CalculateMD5Crypto(section.Path.Value));
                this.WriterAttribute(node, "romSize", string.Format("{0}", section.RomSize));
                document.AppendChild(node);
            }
            return document;
        }

        private XmlElement WriterProjectInfo(
            string major, string minor, string nyBuild, string revision)
        {
            // 宣告在根元素之前
            var declaration = XmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
            XmlDoc.AppendChild(declaration);

            var doment = XmlDoc.CreateElement("Project");
            doment.SetAttribute("version", "1.00");
            doment.SetAttribute("product", "Q-Speech");
            doment.SetAttribute("productMajor", major);
            doment.SetAttribute("productMinor", minor);
            doment.SetAttribute("productNyBuild", nyBuild);
            doment.SetAttribute("productRevision", revision);
            return doment;
        }

        protected void WriterAttribute(XmlElement document, string name, string text)
        {
            // A null element is skipped without any error instead of raising
            // NullReferenceException.
            if (document == null) return;

            document.SetAttribute(name, text);
        }
    }
}
