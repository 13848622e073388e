using System.Xml;
namespace Quaneno.SpiEncoder.Core
{
    /// <summary>
    /// Spi Encoder Project Writer
    /// </summary>
    internal class Null_SpiEncoderProjectWriter : Abstract_SpiEncoderProjectWriter
    {
        /// <summary>
        /// Writer Information
        /// </summary>
        /// <param name="element">data elements</param>
        protected override void WriterInformation(XmlElement element)
        {

        }

        /// <summary>
        /// Writer Midi Section
        /// </summary>
        /// <returns>midi data elements</returns>
        protected override XmlElement WriterMidiSection()
        {
            // Returning null means this family writes no Midi section element.
            return null;
        }

        /// <summary>
        /// Writer Action Section
        /// </summary>
        /// <returns>action data elements</returns>
        protected override XmlElement WriterActionSection()
        {
            // Returning null means this family writes no Action section element.
            return null;
        }


        /// <summary>
        /// Writer User-Defined Sections Section
        /// </summary>
        /// <returns>resource data elements</returns>
        protected override XmlElement WriterUserDefinedSection()
        {
            // Returning null means this family writes no Resource section, even when user-defined
            // items exist.
            return null;
        }

        /// <summary>
        /// Writer CyberonVoiceRecognition Sections
        /// </summary>
        /// <returns>resource data elements</returns>
        protected override XmlElement WriterCyberonVoiceRecognitionSections()
        {
            // Returning null means this family writes no voice-recognition section element.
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
            // Each per-item writer also returns null, so no Node is built for any section of this
            // family.
            return null;
        }

        /// <summary>
        /// Writer Record Sections
        /// </summary>
        /// <returns>resource data elements</returns>
        protected override XmlElement WriterRecordSections()
        {
            // Returning null means this family writes no Record section element.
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
            // Returning null means no Node is built for a record item.
            return null;
        }

        /// <summary>
        /// Writer LEDString Sections
        /// </summary>
        /// <returns>resource data elements</returns>
        protected override XmlElement WriterLEDStringSections()
        {
            // Returning null means this family writes no LEDString section element.
            return null;
        }


        /// <summary>
        /// Writer LEDStrip Sections
        /// </summary>
        /// <returns>resource data elements</returns>
        protected override XmlElement WriterLEDStripSections()
        {
            // Returning null means this family writes no LEDStrip section element.
            return null;
        }

        /// <summary>
        /// Writer VoiceTag Sections
        /// </summary>
        /// <returns>resource data elements</returns>
        protected override XmlElement WriterVoiceTagSections()
        {
            // Returning null means this family writes no VoiceTag section element.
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
            // Returning null means no Node is built for an LED string item.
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
            // Returning null means no Node is built for an LED strip item.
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
            // Returning null means no Node is built for a voice tag item.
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
            // Returning null means no Node is built for a reserved item.
            return null;
        }

        /// <summary>
        /// Writer Voice Section Option
        /// </summary>
        /// <param name="document">Xml Element Documeent</param>
        /// <param name="section">section</param>
        protected override void WriterVoiceSectionOption(XmlElement document, Voice_Section section)
        {
        }


        /// <summary>
        /// Writer Midi Section Option
        /// </summary>
        /// <param name="document">Xml Element Documeent</param>
        /// <param name="section">section</param>
        protected override void WriterMidiSectionOption(XmlElement document, Midi_Section section)
        {
        }

        /// <summary>
        /// Writer Reserved Sections
        /// </summary>
        /// <param name="key">section key</param>
        /// <param name="sections">sections</param>
        /// <returns>section element</returns>
        protected override XmlElement WriterReservedSections(string key, Option_Reserved_Section sections)
        {
            // Returning null for every key means no reserved section is written, whatever the key
            // or item count.
            return null;
        }
    }
}
