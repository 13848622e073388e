/*
 * Builds the byte image of an external ROM for an NY1 project. GetBinaryCode writes an eight-byte
 * ID, a twelve-byte IC name and a six-byte ROM size. It then appends the bytes of a BinInfo that
 * the private helpers fill from the project file given to the constructor: pin assignments,
 * per-step pin data, sections, supply voltage and product details. The option settings come from
 * the project passed to the call. Section start addresses and ROM sizes are looked up in the data
 * ROM layout given at construction, and Length holds the total byte count once GetBinaryCode has
 * run.
 */
namespace Quaneno.NorriTec.Generator {
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Quaneno.Action.Core;
    using Quaneno.NorriTec.Core;
    using static Quaneno.NorriTec.Core.ChipSpecification;

    public class NY1ExternalRom : IRomData {
        /// <summary>
        /// Goes only into the six-byte ROM size field of the header; the section layout is read
        /// from ny1DataRom instead.
        /// </summary>
        private readonly long dataRomSize;
        private readonly NY1ProjectFile projectFile;
        private readonly NY1DataRom ny1DataRom;  

        /// <summary>
        /// Zero until GetBinaryCode runs, then the count of every byte it produced, header
        /// included.
        /// </summary>
        public long Length { get; private set; }

        /// <summary>
        /// The eight marker bytes that open every image, written before the IC name.
        /// </summary>
        private readonly byte[] binId = new byte[] {(byte)'N', (byte)'Y', (byte)'1', (byte)'P', (byte)'P', (byte)'1', (byte)'Y', (byte)'N'};

        #region constructor
       
        public NY1ExternalRom(NY1ProjectFile projectFile, NY1DataRom ny1DataRom, long dataRomSize) {
            this.dataRomSize = dataRomSize;
            this.projectFile = projectFile;
            this.ny1DataRom = ny1DataRom;
        }
        #endregion
        #region IRomData Members

        /// <summary>
        /// Always returns true. The IC name and option settings come from the projectFile argument,
        /// while every helper reads the projectFile field set in the constructor, so passing a
        /// different project mixes the two sources.
        /// </summary>
        public bool GetBinaryCode(out List<byte> data, NY1ProjectFile projectFile) {
            data = new List<byte>();
            // ID
            data.AddRange(this.binId);
            // IC name
            string icName = projectFile.IcName.ToString(); 
            // The IC name takes exactly 12 bytes: each char is cast to its low byte, longer names
            // are cut at 12 and shorter ones padded with zeros, so "NY1A" gives its four letters
            // then eight zero bytes.
            for (int i = 0; i < 12; i++) {            
                if (i < icName.Length) {
                    data.Add((byte)icName[i]);
                }
                else {
                    data.Add((byte)0);
                }
            }
            // ROM size
            data.Add((byte)(this.dataRomSize & 0xFF));
            // With the byte above, six bytes hold the lowest 48 bits of dataRomSize, least
            // significant first; 0x012345 is written as 45 23 01 00 00 00.
            data.Add((byte)((this.dataRomSize & 0xFF00) >> 8));
            data.Add((byte)((this.dataRomSize & 0xFF0000) >> 16));
            data.Add((byte)((this.dataRomSize & 0xFF000000) >> 24));
            data.Add((byte)((this.dataRomSize & 0xFF00000000) >> 32));
            data.Add((byte)((this.dataRomSize & 0xFF0000000000) >> 40));

            // The helpers run in the order listed, and whatever BinInfo.GetBinaryCode returns is
            // appended after the 26 header bytes.
            BinInfo binInfo = new BinInfo() { 
                // Pin structure (assingn pin) - OKY... array             
                AssignPins = this.GetAssignPins(),
                // Pin structure (pin step) - OKY...
                PinSteps = this.GetPinSteps(),
                // Sections - array
                Sections = this.GetSections(),
                // Voltage Gender
                VoltageNumber = this.GetVoltageNumber(),
                // Product Information                
                ProductInfo = this.GetProductInfo(),
            };
            // Option Data
            binInfo.OptionInfo = projectFile.Settings;
            data.AddRange(binInfo.GetBinaryCode());
            
            // Set from the full list, so it counts the 26 header bytes plus the BinInfo bytes.
            this.Length = data.Count;
            return true;
        }
        #endregion
                       
        #region AssignPins
        /// <summary>
        /// Assign Pins(OKYxx)
        /// </summary>
        /// <remarks>
        /// One or more OKY{nn} sentences (variable) from OKY00 to OKYnn
        /// Variable size
        /// </remarks>
        private Dictionary<PageNames, string> GetAssignPins() {
            // Every pin script is scanned with no name filter, and each group name must parse as a
            // PageNames member or Enum.Parse throws. The first group per page whose end sentence
            // name is not "0" wins; a "0" group adds nothing, so a later group for the same page
            // can still set the value.
            Dictionary<PageNames, string> dictionay = new Dictionary<PageNames, string>();

            foreach (IScript item in this.projectFile.Pins) {
                foreach (ISentenceGroup sentenceGroup in item.SentenceGroup) {
                    PageNames key = (PageNames)(Enum.Parse(typeof(PageNames), sentenceGroup.Name));
                    if (!dictionay.ContainsKey(key)) {
                        if (sentenceGroup.EndSentenceName != "0") {
                            dictionay[key] = sentenceGroup.EndSentenceName;
                        }
                    }
                }
            }
            return dictionay;
        }
        #endregion
        #region GetOnMinusText
        /// <summary>
        /// Maps an enabled output to "On" and a disabled one to "-".
        /// </summary>
        private string GetOnMinusText(bool isOn) {
            if (isOn) {
                return "On";
            }
            else {
                return "-";
            }
        }
        #endregion
        #region Pin Steps
        /// <summary>
        /// Pin Steps (OKYxx)
        /// </summary>
        /// <remarks>
        /// One or more OKY{nn} sentences (variable) from OKY00 to OKYnn
        /// Variable size
        /// </remarks>
        private Dictionary<PageNames, Ny1BinStepCollection> GetPinSteps() {
            Dictionary<PageNames, Ny1BinStepCollection> dictionary = new Dictionary<PageNames, Ny1BinStepCollection>();
            foreach (IScript item in this.projectFile.Pins) {
                // Unlike GetAssignPins, only scripts whose name begins with OKY contribute steps.
                if (item.Name.StartsWith("OKY")) {
                    foreach (ISentenceGroup sentenceGroup in item.SentenceGroup) {
                        PageNames key = (PageNames)Enum.Parse(typeof(PageNames), sentenceGroup.Name);
                        // Only the first group seen for a page is converted, and later groups with
                        // that page name are ignored; a group with no sentences still leaves an
                        // empty collection for its page.
                        if (!dictionary.ContainsKey(key)) {
                            dictionary[key] = new Ny1BinStepCollection();
                            foreach (ISentence sentence in sentenceGroup.Sentences) {
                                // Sentence numbers are 1-based: the group's first sentence is 1,
                                // its third is 3.
                                int sentenceIndex = sentenceGroup.Sentences.IndexOf(sentence) + 1; // 1 base                    
                                foreach (IStep step in sentence.Steps) {
                                    Ny1BinStep ny1BinStep = new Ny1BinStep();
                                    // Outputs
                                    ny1BinStep.Outputs = new Dictionary<string, string>();
                                    // Outputs follow the chip's pin order. A pin takes "On" or "-"
                                    // from the first EnableOutputs entry with the same
                                    // case-sensitive name, a pin with no entry is left out, and
                                    // the ContainsKey check keeps the first value if the chip
                                    // lists a name twice.
                                    foreach (Quaneno.NorriTec.Core.Data.Pin pin in ChipInfo.Io.Pins) {
                                        foreach (KeyValuePair<string, bool> keyValue in step.EnableOutputs) {
                                            if (String.Compare(pin.Name, keyValue.Key) == 0) {
                                                if (ny1BinStep.Outputs.ContainsKey(pin.Name)) {
                                                    break;
                                                }
                                                ny1BinStep.Outputs[pin.Name] = this.GetOnMinusText(keyValue.Value);
                                                break;
                                            }
                                        }
                                    }
                                    ny1BinStep.PlayTime = this.GetPlayTimeText(step.Extension);
                                    ny1BinStep.SectionLength = this.GetSectionLength(step.SectionName);
                                    // A mute step overrides the looked-up section length with its
                                    // MuteLength rounded half away from zero, so 2.5 becomes 3 and
                                    // 2.4 becomes 2.
                                    if (step.IsMute) {
                                        ny1BinStep.SectionLength = (long)Math.Round(step.MuteLength, MidpointRounding.AwayFromZero);
                                    }
                                    ny1BinStep.SectionName = step.SectionName;
                                    ny1BinStep.Sentence = sentenceIndex;                                    
                                    dictionary[key].Add(ny1BinStep);
                                }
                            }
                        }
                    }
                }
            }
            return dictionary;
        }
        #endregion
        #region GetPlayTimeText        
        /// <summary>
        /// Get playtime text
        /// </summary>
        /// <param name="playSpeeds">play speeds</param>
        /// <returns>return play time text</returns>
        private string GetPlayTimeText(Extensions playSpeeds) {
            // Any extension other than 1, 2 or 4 falls through to "x8".
            if (playSpeeds == Extensions.Extension1) {
                return "x1";
            }
            else if (playSpeeds == Extensions.Extension2) {
                return "x2";
            }
            else if (playSpeeds == Extensions.Extension4) {
                return "x4";
            }
            else {
                return "x8";
            }
        }
        #endregion      
        #region Product Information
        /// <summary>
        /// Product Information
        /// </summary>
        /// <returns>and retuen Ny1BinProductInfo</returns>
        private Ny1BinProductInfo GetProductInfo() {
            return new Ny1BinProductInfo() { Client = this.projectFile.Informations.Client, ProductVersion = this.projectFile.ProductVersion };          
        }
        #endregion
        #region Sections
        private List<Ny1BinSection> GetSections() {
            List<Ny1BinSection> sections = new List<Ny1BinSection>();
            // One entry per project section, in project order; a section missing from the data
            // ROM's address or size table gets 0 for that value instead of failing.
            foreach (ISection item in this.projectFile.Sections) {                
                Ny1BinSection ny1Section = new Ny1BinSection();
                ny1Section.SectionName = item.Name;
                ny1Section.IsMute = item.IsMute;
                ny1Section.Length = (long)item.Length;               
                if (this.ny1DataRom.DataAddress.ContainsKey(item.Name)) {
                    ny1Section.StartAddress = this.ny1DataRom.DataAddress[item.Name].StartAddress;
                }
                else {
                    ny1Section.StartAddress = 0;
                }
                if (this.ny1DataRom.SectionRomSize.ContainsKey(item.Name)) {                    
                    ny1Section.RomSize = this.ny1DataRom.SectionRomSize[item.Name];
                }
                else {
                    ny1Section.RomSize = 0;
                }
                sections.Add(ny1Section);
            }
            return sections;
        }
        #endregion
        #region GetSectionLength
        /// <summary>
        /// Get section length
        /// </summary>
        /// <param name="sectionName">section name</param>
        /// <returns>and return section length</returns>
        private long GetSectionLength(string sectionName) {
            foreach (ISection item in this.projectFile.Sections) {
                // Names match ignoring case and the first match wins; a name with no matching
                // section yields 0.
                if (String.Compare(sectionName, item.Name, true) == 0) {                    
                    return (long)item.Length;                    
                }
            }
            return 0;
        }
        #endregion
        #region Voltage
        /// <summary>
        /// GetVoltageNumber
        /// </summary>
        /// <returns>and retun twoOrThree as float</returns>
        private float GetVoltageNumber() {
            // Index 0 maps to 2.0 and 1 to 3.0; any other index also yields 2.0.
            if (this.projectFile.Settings.VddVoltageIndex == 0) {
                return 2.0f;
            }
            else if (this.projectFile.Settings.VddVoltageIndex == 1) {
                return 3.0f;
            }
            else {
                return 2.0f;
            }
        }
        #endregion
    }
}
