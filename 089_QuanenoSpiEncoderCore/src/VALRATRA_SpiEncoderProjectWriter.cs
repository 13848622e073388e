using System;
using System.IO;
using System.Xml;
namespace Quaneno.SpiEncoder.Core
{
    /// <summary>
    /// Spi Encoder Project Writer
    /// </summary>
    internal class VALRATRA_SpiEncoderProjectWriter : Abstract_SpiEncoderProjectWriter
    {
        /// <summary>
        /// Writer Information
        /// </summary>
        /// <param name="element">data elements</param>
        protected override void WriterInformation(XmlElement element)
        {

        }

        /// <summary>
        /// Writer Voice Section Option
        /// </summary>
        /// <param name="document">Xml Element Documeent</param>
        /// <param name="section">section</param>
        protected override void WriterVoiceSectionOption(XmlElement document, Voice_Section section)
        {
            // Without an VALRATRA option the voice node gets no attributes, including alignment and
            // padding.
            var option = section.Options.GetOption<NY7Option>();

            if (option != null)
            {
                this.WriterAttribute(document, "factor", option.Factor);
                this.WriterAttribute(document, "playspeed", option.PlaySpeed);
                // Only factor, play speed, alignment and padding are written for VALRATRA. The NX1-only
                // attributes such as algorithm or qio never appear.
                Abstract_SpiEncoderProjectWriter.WriterAttribute(document, "alignment", Convert.ToString(section.Alignment.Value));
                Abstract_SpiEncoderProjectWriter.WriterAttribute(document, "padding", Convert.ToString(section.Padding.Value));
            }
        }


        /// <summary>
        /// Writer Midi Section
        /// </summary>
        /// <returns>midi data elements</returns>
        protected override XmlElement WriterMidiSection()
        {
            // VALRATRA writes no Midi section; returning null means the element is omitted.
            return null;
        }

        /// <summary>
        /// Writer Action Section
        /// </summary>
        /// <returns>action data elements</returns>
        protected override XmlElement WriterActionSection()
        {
            // VALRATRA writes no Action section; returning null means the element is omitted.
            return null;
        }


        /// <summary>
        /// Writer User-Defined Sections Section
        /// </summary>
        /// <returns>resource data elements</returns>
        protected override XmlElement WriterUserDefinedSection()
        {

            // This is the only VALRATRA writer that builds a section. It is returned even when there
            // are no user-defined items.
            var rootSection = XmlDoc.CreateElement("Section");

            WriterAttribute(rootSection, "name", "Resource");


            foreach (var sectionItem in SpiEncoderProject.UserDefinedSection.Items)
            {
                var element = XmlDoc.CreateElement("Node");

                this.WriterAttribute(element, "songFile", sectionItem.Path);
                // An empty path writes "0" instead of reading the file's last-write ticks.
                WriterAttribute(element, "ageStamp", Convert.ToString(string.IsNullOrEmpty(sectionItem.Path.Value) ? 0 : new FileInfo(sectionItem.Path.Value).LastWriteTime.Ticks));
                WriterAttribute(element, "alignment", Convert.ToString(sectionItem.Alignment.Value));
                WriterAttribute(element, "padding", Convert.ToString(sectionItem.Padding.Value));

                rootSection.AppendChild(element);
            }

            return rootSection;
        }

        /// <summary>
        /// Writer CyberonVoiceRecognition Sections
        /// </summary>
        /// <returns>resource data elements</returns>
        protected override XmlElement WriterCyberonVoiceRecognitionSections()
        {
            // No voice-recognition section is written for VALRATRA.
            return null;
        }

        /// <summary>
        /// Writer CyberonVoiceRecognition Section
        /// </summary>
        /// <param name="section">item</param>
        /// <param name="xmlDocument">Xml Document</param>
        /// <returns>resource data elements</returns>
        protected internal override XmlElement WriterCyberonVoiceRecognitionSection(CyberonVoiceRecognition_Section section, XmlDocument xmlDocument)
        {
            // No voice-recognition node is built for VALRATRA.
            return null;
        }

        /// <summary>
        /// Writer Record Sections
        /// </summary>
        /// <returns>resource data elements</returns>
        protected override XmlElement WriterRecordSections()
        {

            // No Record section is written for VALRATRA, even when record items exist.
            return null;
        }

        /// <summary>
        /// Writer Record Section
        /// </summary>
        /// <param name="section">item</param>
        /// <param name="xmlDocument">Xml Document</param>
        /// <returns>resource data elements</returns>
        protected internal override XmlElement WriterRecordSection(Abstract_VirtualUserDefined_Section<Record_Section> section, XmlDocument xmlDocument)
        {
            return null;
        }

        /// <summary>
        /// Writer LEDString Sections
        /// </summary>
        /// <returns>resource data elements</returns>
        protected override XmlElement WriterLEDStringSections()
        {

            // No LEDString section is written for VALRATRA.
            return null;
        }


        /// <summary>
        /// Writer LEDStrip Sections
        /// </summary>
        /// <returns>resource data elements</returns>
        protected override XmlElement WriterLEDStripSections()
        {

            // No LEDStrip section is written for VALRATRA.
            return null;
        }

        /// <summary>
        /// Writer VoiceTag Sections
        /// </summary>
        /// <returns>resource data elements</returns>
        protected override XmlElement WriterVoiceTagSections()
        {

            // No VoiceTag section is written for VALRATRA.
            return null;
        }

        /// <summary>
        /// Writer Reserved Sections
        /// </summary>
        /// <param name="key">section key</param>
        /// <param name="sections">sections</param>
        /// <returns>section element</returns>
        protected override XmlElement WriterReservedSections(string key, Option_Reserved_Section sections)
        {
            // No reserved section is written for VALRATRA, whatever the key.
            return null;
        }

        /// <summary>
        /// Writer LEDString Section
        /// </summary>
        /// <param name="section">item</param>
        /// <param name="xmlDocument">Xml Document</param>
        /// <returns>resource data elements</returns>
        protected internal override XmlElement WriterLEDStringSection(Abstract_UserDefined_Section<LEDString_Section> section, XmlDocument xmlDocument)
        {
            // Per-item LED string nodes are never built for VALRATRA.
            return null;
        }


        /// <summary>
        /// Writer LEDStrip Section
        /// </summary>
        /// <param name="section">item</param>
        /// <param name="xmlDocument">Xml Document</param>
        /// <returns>resource data elements</returns>
        protected internal override XmlElement WriterLEDStripSection(LEDStrip_Section section, XmlDocument xmlDocument)
        {
            // Per-item LED strip nodes are never built for VALRATRA.
            return null;
        }

        /// <summary>
        /// Writer VoiceTag Section
        /// </summary>
        /// <param name="section">item</param>
        /// <param name="xmlDocument">Xml Document</param>
        /// <returns>resource data elements</returns>
        protected internal override XmlElement WriterVoiceTagSection(Abstract_VirtualUserDefined_Section<VoiceTag_Section> section, XmlDocument xmlDocument)
        {
            // Per-item voice tag nodes are never built for VALRATRA.
            return null;
        }

        /// <summary>
        /// Writer Reserved Section
        /// </summary>
        /// <param name="section">item</param>
        /// <param name="xmlDocument">Xml Document</param>
        /// <returns>resource data elements</returns>
        protected internal override XmlElement WriterReservedSection(Abstract_UserDefined_Section<Reserved_Section> section, XmlDocument xmlDocument)
        {
            // Per-item reserved nodes are never built for VALRATRA.
            return null;
        }

        /// <summary>
        /// Writer Midi Section Option
        /// </summary>
        /// <param name="document">Xml Element Documeent</param>
        /// <param name="section">section</param>
        protected override void WriterMidiSectionOption(XmlElement document, Midi_Section section)
        {
        }
    }
}
