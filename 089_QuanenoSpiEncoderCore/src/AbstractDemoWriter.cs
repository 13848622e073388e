/*
 * Turns a project's information into an XML document: a Project root holding one InformationGroup
 * of Information elements, each carrying the name and text attributes. XmlGenerate writes the two
 * chip-wide entries and then calls the abstract WriterProjectOption hook, through which each
 * chip-specific subclass appends its own option entries to the same group. The generic
 * WriterElement decides per option whether it is written at all, and the private overload builds
 * the element. NodeName gathers the element and attribute name strings that this writer and the
 * project-loading helpers share.
 */
using Quaneno.Core;
using System;
using System.Xml;

namespace Quaneno.SpiEncoder.Core
{
    /// <summary>
    /// Base of the chip-specific demo writers; subclasses supply only WriterProjectOption, and the
    /// element layout and the enabled-option rule stay here.
    /// </summary>
    internal abstract class AbstractDemoWriter
    {
        /// <summary>
        /// The declaration is appended before the root, so it stays the first node of the document.
        /// The output looks like &lt;Project&gt;&lt;InformationGroup&gt;&lt;Information name="Chup"
        /// text="..."/&gt;...&lt;/InformationGroup&gt;&lt;/Project&gt;.
        /// </summary>
        internal XmlDocument XmlGenerate(SpiEncoderProject project)
        {
            var xmlDocument = new XmlDocument();
            XmlDeclaration xmldecl = xmlDocument.CreateXmlDeclaration("1.0", "UTF-8", null);
            xmlDocument.AppendChild(xmldecl);
            XmlElement root = xmlDocument.CreateElement(NodeName.PROJECT);
            xmlDocument.AppendChild(root);

            // The InformationGroup is the only child of the root.
            root.AppendChild(this.WriterProjectInfo(project.Info, xmlDocument));

            return xmlDocument;
        }

        private XmlNode WriterProjectInfo(Core.ProjectInformation info, XmlDocument xmlDocument)
        {
            // Every entry in this group, general or chip-specific, is appended to this one
            // element.
            XmlElement document = xmlDocument.CreateElement(NodeName.INFORMATION_GROUP);

            // The "Chup" and "ICBody" strings become the name attributes in the file, so any code
            // that reads these entries back must match them exactly.
            this.WriterElement(xmlDocument, document, NodeName.INFORMATION, "Chup", info.Chip);
            this.WriterElement(xmlDocument, document, NodeName.INFORMATION, "ICBody", info.ICBody);

            // Chip options are added after Chip and ICBody, so those two entries always come first
            // in the group.
            this.WriterProjectOption(info, document, xmlDocument);

            return document;
        }

        /// <summary>
        /// Overrides append their Information entries to element; an override that writes nothing
        /// leaves only the two general entries.
        /// </summary>
        protected abstract void WriterProjectOption(Core.ProjectInformation info, XmlElement element, XmlDocument xmlDocument);

        /// <summary>
        /// Writes option.Value as text through Convert.ToString. List-type options are written only
        /// when Enabled is true and the current value is a key of their List. For example, with
        /// keys {A, B}, Value C is skipped, and so is Value A when Enabled is false. Any other
        /// RuleOption is always written.
        /// </summary>
        protected void WriterElement<T>(XmlDocument xmlDocument, XmlElement document, string elementName, string name, RuleOption<T> option)
        {
            try
            {
                var isEnabledElement = false;
                // ListRuleOption is tested first; the chip-series list type is tested only when
                // this cast yields null.
                var tempOption = option as ListRuleOption<T>;
                if (tempOption != null)
                {
                    if (tempOption.List.ContainsKey(tempOption.Value) && tempOption.Enabled)
                        isEnabledElement = true;
                }
                else
                {
                    // The chip-series list option follows the same rule: enabled, and its value
                    // present in its List.
                    var tempSeriesOption = option as ListRuleOption_ChipSeries<T>;
                    if (tempSeriesOption != null)
                    {
                        if (tempSeriesOption.List.ContainsKey(tempSeriesOption.Value) && tempSeriesOption.Enabled)
                            isEnabledElement = true;
                    }
                    else
                    {
                        // Options that are neither list type have no enabled flag or value list to
                        // check.
                        isEnabledElement = true;
                    }
                }
                
                // Any exception thrown while checking or converting is caught below and dropped,
                // so the entry is left out and the rest of the group is still written.
                if(isEnabledElement)
                    this.WriterElement(xmlDocument, document, elementName, name, Convert.ToString(option.Value));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Creates one elementName element with name and text attributes and appends it under
        /// document; with a null parent nothing is created.
        /// </summary>
        private void WriterElement(XmlDocument xmlDocument, XmlElement document, string elementName, string name, string text)
        {
            if (document == null)
                return;

            XmlElement tempDocument = xmlDocument.CreateElement(elementName);
            tempDocument.SetAttribute(NodeName.NAME, name);
            tempDocument.SetAttribute(NodeName.TEXT, text);

            document.AppendChild(tempDocument);
        }

        /// <summary>
        /// Sets a single attribute on an existing element and does nothing when the element is
        /// null.
        /// </summary>
        protected void WriterAttribute(XmlElement document, string name, string text)
        {
            if (document != null)
                document.SetAttribute(name, text);
        }
    }

    /// <summary>
    /// Writer for chips with no extra options; its output holds only Chip and ICBody.
    /// </summary>
    internal class NullDemoWriter : AbstractDemoWriter
    {
        protected override void WriterProjectOption(Core.ProjectInformation info, XmlElement element, XmlDocument xmlDocument)
        {

        }
    }

    /// <summary>
    /// Adds NX1 entries only when the project holds an NX1InformationOption under the NX1 key.
    /// </summary>
    internal class NX1DemoWriter : AbstractDemoWriter
    {
        protected override void WriterProjectOption(Core.ProjectInformation info, XmlElement element, XmlDocument xmlDocument)
        {
            NX1InformationOption option = null;

            // Without this key check the indexer would throw for a project that has no NX1
            // options.
            if (info.Options.ContainsKey(ChipSeries.NX1))
                option = info.Options[ChipSeries.NX1] as NX1InformationOption;

            if (option != null)
            {
                // The seven entries are written in this order. Each goes through the enabled-list
                // rule, so some of them may be missing from the file.
                this.WriterElement(xmlDocument, element, NodeName.INFORMATION, "highClockFrequency", option.HighClockFrequency);
                this.WriterElement(xmlDocument, element, NodeName.INFORMATION, "voiceOutput", option.VoiceOutput);
                this.WriterElement(xmlDocument, element, NodeName.INFORMATION, "ppGain", option.PpGain);
                this.WriterElement(xmlDocument, element, NodeName.INFORMATION, "pwm", option.PWM);
                this.WriterElement(xmlDocument, element, NodeName.INFORMATION, "volume", option.Volume);
                this.WriterElement(xmlDocument, element, NodeName.INFORMATION, "speaker", option.Speaker);
                this.WriterElement(xmlDocument, element, NodeName.INFORMATION, "interpolation", option.Interpolation);
            }
        }
    }

    /// <summary>
    /// Adds NY6 entries from the option stored under the NY6 key, using the same lookup and cast
    /// pattern as the NX1 writer.
    /// </summary>
    internal class NY6DemoWriter : AbstractDemoWriter
    {
        protected override void WriterProjectOption(Core.ProjectInformation info, XmlElement element, XmlDocument xmlDocument)
        {
            NY6InformationOption option = null;

            if (info.Options.ContainsKey(ChipSeries.NY6))
                option = info.Options[ChipSeries.NY6] as NY6InformationOption;

            if (option != null)
            {
                this.WriterElement(xmlDocument, element, NodeName.INFORMATION, "voiceOutput", option.VoiceOutput);

                this.WriterElement(xmlDocument, element, NodeName.INFORMATION, "chMode", option.ChMode);

                this.WriterElement(xmlDocument, element, NodeName.INFORMATION, "volume", option.Volume);
                this.WriterElement(xmlDocument, element, NodeName.INFORMATION, "pwm", option.PWM);
            }
        }
    }

    /// <summary>
    /// NY7DemoWriter looks up the VALRATRA key and casts the value to NY7InformationOption. A
    /// different type under that key, or no key at all, means no chip entries are written.
    /// </summary>
    internal class NY7DemoWriter : AbstractDemoWriter
    {
        protected override void WriterProjectOption(Core.ProjectInformation info, XmlElement element, XmlDocument xmlDocument)
        {
            NY7InformationOption option = null;

            if (info.Options.ContainsKey(ChipSeries.VALRATRA))
                option = info.Options[ChipSeries.VALRATRA] as NY7InformationOption;

            if (option != null)
            {
                this.WriterElement(xmlDocument, element, NodeName.INFORMATION, "voiceOutput", option.VoiceOutput);
                this.WriterElement(xmlDocument, element, NodeName.INFORMATION, "ppGain", option.PpGain);

                this.WriterElement(xmlDocument, element, NodeName.INFORMATION, "chMode", option.ChMode);
                this.WriterElement(xmlDocument, element, NodeName.INFORMATION, "volume", option.Volume);
                this.WriterElement(xmlDocument, element, NodeName.INFORMATION, "pwm", option.PWM);
            }
        }
    }

    /// <summary>
    /// Name constants for the project XML. The internal ones are used only inside this assembly,
    /// and the public ones are also open to other assemblies.
    /// </summary>
    public class NodeName
    {
        /// <summary>
        /// Used by XmlGenerate for the document element.
        /// </summary>
        internal const string PROJECT = "Project";
        internal const string PRODUCT = "product";
        internal const string PRODUCT_MAJOR = "productMajor";
        internal const string PRODUCT_MINOR = "productMinor";

        /// <summary>
        /// Container element for the Information entries.
        /// </summary>
        internal const string INFORMATION_GROUP = "InformationGroup";

        public const string INFORMATION = "Information";
        public const string SERIES = "Series";
        public const string SPI_FLASH_SIZE = "SPIFlashSize";

        public const string PROJECT_DIR = "ProjectDir";
        public const string TONE_FILE = "ToneFile";
        public const string TONE_FILE_AGE_STAMP = "ToneFileAgeStamp";

        /// <summary>
        /// Attribute names set on every Information element that WriterElement writes.
        /// </summary>
        public const string NAME = "name";
        public const string TEXT = "text";
        public const string DISPLAY_NAME = "display";

        public const string TONE_FILE_SORT = "ToneFileSort";
        public const string TIME_BASE = "TimeBase";
       
        public const string FRAME_RATE = "FrameRate";
        public const string PAIRING_CODE = "PairingCode";
        public const string N25Q_SERIES_ONLY = "N25QSeriesOnly";
        public const string ANTI_COPY = "AntiCopy";
        public const string SYSTEM_CLOCK = "SystemClock";

        public const string DEMO_BODY = "DemoBody";
        public const string SPI_ACCESS_MODE = "SPIAccessMode";
        public const string TONE_FILE_CONFIG = "ToneFileConfig";

        public const string VOICE_CONFIG = "VoiceConfig";
        public const string VOICE_SUBBAND_SILENCE = "VoiceSubbandSilence";
        public const string VOICE_ADPCM_SILENCE = "VoiceADPCMSilence";

        public const string LED_STRIP_CONFIG = "LEDStripConfig";
        public const string SINGLE_STRING_LED_COLOR_ORDER = "SingleStringLEDColorOrder";
        public const string SYNC_PLAY_LED_COLOR_ORDER = "SyncPlayLEDColorOrder";
        public const string SYNC_PLAY_LED_PIN_COUNTS = "SyncPlayLEDPinCounts";
        public const string SCROLLING_TEXT_LED_COLOR_ORDER = "ScrollingTextLEDColorOrder";
        public const string SCROLLING_TEXT_MATRIX_FORMAT = "ScrollingTextMatrixFormat";
        public const string SCROLLING_TEXT_MATRIX_UNIT = "ScrollingTextMatrixUnit";
        public const string SCROLLING_TEXT_LED_WIDTH = "ScrollingTextLEDWidth";
        public const string SCROLLING_TEXT_LED_LENGTH = "ScrollingTextLEDLength";
        public const string SCROLLING_TEXT_MATRIX_ROTATE = "ScrollingTextMatrixRotate";
        public const string POV_PENDULUM_LED_COLOR_ORDER = "POVPendulumLEDColorOrder";
        public const string POV_PENDULUM_LED_PIN_COUNT = "POVPendulumLEDPinCount";
        public const string POV_PENDULUM_LED_COUNT = "POVPendulumLEDCount";
        public const string POV_PENDULUM_RESOLUTION = "POVPendulumResolution";
        public const string POV_PENDULUM_POLARITY = "POVPendulumPolarity";
        public const string POV_PENDULUM_LED_SEQUENCE = "POVPendulumLEDSequence";
        
        /// <summary>
        /// Section names; SECTION_GROUP is internal while the individual section names are public.
        /// </summary>
        internal const string SECTION_GROUP = "SectionGroup";

        public const string SECTION = "Section";
        public const string VOICE_SECTION = "Voice";
        public const string MUTE_SECTION = "Mute";
        public const string MARK_SECTION = "Mark";
        public const string MIDI_SECTION = "Midi";
        public const string RESOURCE_SECTION = "Resource";
        public const string CYBERON_VOICERE_COGNITION_SECTION = "CyberonVoiceRecognition";
        public const string RECORD_SECTION = "Record";
        public const string LED_STRING_SECTION = "LEDString";
        public const string LED_STRIP_SECTION = "LEDStrip";
        public const string VOICE_TAG_SECTION = "VoiceTag";
        public const string ACTION_SECTION = "Action";
        public const string STORAGE_SECTION = "Storage";


        public const string RESERVED_ONE_SECTION = "ReservedOne";
        public const string RESERVED_TWO_SECTION = "ReservedTwo";
        public const string RESERVED_THREE_SECTION = "ReservedThree";
        public const string RESERVED_FOUR_SECTION = "ReservedFour";
        public const string RESERVED_FIVE_SECTION = "ReservedFive";
        public const string RESERVED_SIX_SECTION = "ReservedSix";
        public const string RESERVED_SEVEN_SECTION = "ReservedSeven";
        public const string RESERVED_EIGHT_SECTION = "ReservedEight";
        public const string RESERVED_NINE_SECTION = "ReservedNine";

        public const string NODE = "Node";
        public const string SONG_FILE = "songFile";
        public const string SONG_FILE_BACKGROUND = "songFileBackground";
        public const string AGE_STAMP = "ageStamp";
        /// <summary>
        /// Both constants are internal. SetUserDefinedSection in this assembly reads
        /// PATH_RELATIVELY.
        /// </summary>
        internal const string PATH_ERROR = "pathError";
        internal const string PATH_RELATIVELY = "pathRelatively";

        public const string MUTE = "mute";
        public const string NUMBER = "number";

        public const string ALGORITHM = "algorithm";
        public const string BANDWIDTH = "bandwidth";
        public const string FACTOR = "factor";
        public const string NOISEFILTER = "noiseFilter";
        public const string MARK = "mark";
        public const string LOOP = "loop";
        public const string QIO = "qio";
        public const string QIO_NUMBER = "qioNumber";
        public const string OPTIMIZER = "optimizer";
        public const string PLAY_SPEED = "playspeed";

        public const string LABEL = "label";

        public const string RESOURCE_SOURCE = "ResourceSource";
        public const string SOURCE_INDEX = "sourceIndex";
        /// <summary>
        /// These option names are internal; ALIGNMENT and PADDING are read by the VALRATRA helper.
        /// </summary>
        internal const string VR_RAM_SAVING = "vrramsaving";
        internal const string ALIGNMENT = "alignment";
        internal const string VR_ADAPT = "vradapt";
        internal const string FORMAT = "format";
        internal const string FILE_COLOR_ORDER = "fileColorOrder";
        internal const string ROM_SIZE = "romsize";
        internal const string PADDING = "padding";



        public const string SENTENCE_GROUP = "SentenceGroup";
        public const string SENTENCE = "Sentence";
        public const string STEP = "Step";

        public const string SECTION_NAME = "sectionname";

        /// <summary>
        /// Several of these values contain spaces, for example "MIDI Pack" and "LED String". XML
        /// names may not contain spaces, so these strings can serve only as attribute values or
        /// text, not as element names. RESOURCES_INFORMATION_VOICE and RESOURCES_INFORMATION_ACTION
        /// repeat the values of VOICE_SECTION and ACTION_SECTION.
        /// </summary>
        public const string RESOURCES_INFORMATION_VOICE = "Voice";
        public const string RESOURCES_INFORMATION_MIDI_PACK = "MIDI Pack";
        public const string RESOURCES_INFORMATION_MIDI = "MIDI";
        public const string RESOURCES_INFORMATION_ACTION = "Action";
        public const string RESOURCES_INFORMATION_USER_DEFINED = "User Defined";
        public const string RESOURCES_INFORMATION_CYBERON_VOICE_RECOGNITION = "CVR";
        public const string RESOURCES_INFORMATION_LED_STRING = "LED String";
        public const string RESOURCES_INFORMATION_LED_STRIP = "LED Strip";
        public const string RESOURCES_INFORMATION_VOICE_TAG = "Voice Tag";
        public const string RESOURCES_INFORMATION_RECORD = "Record";
    }
}
