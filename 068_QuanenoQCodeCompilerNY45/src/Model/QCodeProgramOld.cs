/*
 * Holds the parsed model of one QCode program for NY45 chips: keyed collections for every kind of
 * named element, chip options, IO pin mapping, register tables and many feature flags. The parser
 * fills the collections. postParsing then resolves the chip profile, reserves special pins, runs
 * pin allocation and derives the QIO flag and the melody mark path count before handing over to
 * Option.postParsing. validate checks the option block and cross-element rules and adds problems
 * to Messages, and CanCodeGen turns any error-severity message into a stop. CheckLabelExists,
 * Accept and GetRegisterByName serve later passes with name lookup, visitor traversal and register
 * resolution. The constructor leaves Messages unset and Context null, so both must be assigned
 * before postParsing or validate run.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;

using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.Interfaces;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Chip;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Compiler.NY45.Processors.Registers;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Syntax;


namespace Quaneno.QCode.Compiler.NY45.Model
{
    /// <summary>
    /// Implements both the program and message-program interfaces, so the same instance serves as
    /// the model for compiler passes and as the target for message reporting.
    /// </summary>
    class QCodeProgramOld : IQCodeProgram, IMessageProgram
    {
        /// <summary>
        /// Sets every pin count to zero and leaves the mapping, context, profile and MDB file
        /// empty, so postParsing can tell whether a mapping was supplied.
        /// </summary>
        public QCodeProgramOld()
        {
            MdbFile = null;
            Labels = new QCodeElementCollection<QCodeLabel>();
            UseGnd = false;
            PraSelEnabled = false;
            MatrixPinCount = 0;
            MatrixOutputPinCount = 0;
            MatrixInputPinCount = 0;
            OutputPinCount = 0;
            InputPinCount = 0;
            IOPinMapping = null;
            // Default reference bounds; the high value starts above the low one and both can be
            // replaced through the public setters.
            RfcReferenceHigh = 74;
            RfcReferenceLow = 26;

            Context = null;
            // A fresh option block is created here and can't be swapped later because the setter
            // is private; Body and Client read through it.
            this.Option = new QCodeOption();
            Profile = null;

            // Resets the shared step id counter, so step ids restart from the counter's initial
            // value for each new program model rather than continuing from an earlier compilation.
            StepIdCounter.ResetId();
        }

        /// <summary>
        /// Supplies the service provider that validate and InterruptCheck use to fetch the error
        /// collector; both dereference it directly.
        /// </summary>
        public BuildEnvironmentOld Context { get; set; }
        /// <summary>
        /// Only consulted by CheckLabelExists, which skips it when null.
        /// </summary>
        public QioModel QioSection;


        /// <summary>
        /// Maps each section id to where that section was found in the source; a section counts as
        /// present only once a location is stored.
        /// </summary>
        private Dictionary<Quaneno.QCode.SectionId, ITextLocation> sectionLocations
            = new Dictionary<Quaneno.QCode.SectionId, ITextLocation>();
        /// <summary>
        /// Overwrites any earlier location for the same id, so the last call for a section wins.
        /// </summary>
        public void SetSectionLocation(Quaneno.QCode.SectionId id, ITextLocation location)
        {
            this.sectionLocations[id] = location;
        }

        public bool SectionExists(Quaneno.QCode.SectionId section)
        {
            return this.sectionLocations.ContainsKey(section);
        }

        /// <summary>
        /// Falls back to NO_LOCATION for absent sections, so callers can always attach a message
        /// even when the section was never written, as validate does for a missing power-on path.
        /// </summary>
        public ITextLocation GetSectionLocation(Quaneno.QCode.SectionId section)
        {
            if (this.sectionLocations.ContainsKey(section))
            {
                return this.sectionLocations[section];
            }

            return Quaneno.QCode.Syntax.Location.NO_LOCATION;
        }

        public QCodeOption Option {get;private set;}

        /// <summary>
        /// Delegates to the option block, so the body reflects whatever the options parsed and
        /// can't be set here.
        /// </summary>
        public Quaneno.Core.IMaskRom Body { get { return Option.Body; } }
        public string Client { get { return Option.Client; } }
        /// <summary>
        /// Filled by postParsing from the body's chip group; it stays null until then.
        /// </summary>
        public ChipProfile Profile { get; set; }
        private QCodeAsm qioCustom;
        /// <summary>
        /// Assigning a non-null custom QIO block also turns on hasQio; assigning null later leaves
        /// hasQio as it was.
        /// </summary>
        public QCodeAsm QioCustom
        {
            get
            {
                return this.qioCustom;
            }

            set
            {
                this.qioCustom = value;
                if (value != null)
                {
                    this.hasQio = true;
                }
            }
        }
        public int RfcReferenceLow { get; set; }
        public int RfcReferenceHigh { get; set; }
        /// <summary>
        /// Must be assigned before postParsing, validate or CanCodeGen, since all of them use it
        /// without a null check.
        /// </summary>
        public MessageCollector Messages { get; set; }
        /// <summary>
        /// If still null when postParsing runs, a default NY45 setting is created there; getIOPin
        /// needs it to be set.
        /// </summary>
        public INY45IoInfo IOPinMapping { get; set; }

        /// <summary>
        /// Returns the first mapped pin whose port and feet both match, or null when none does.
        /// </summary>
        public Pin getIOPin(MicronPort p, int feet)
        {
            return this.IOPinMapping.Pins.Where(
                o => o.Port == p && o.Feet == feet).FirstOrDefault();
        }

        /// <summary>
        /// Backing lists are created once and exposed without setters, so callers add to and remove
        /// from these same instances.
        /// </summary>
        private List<PinIOSetting> inputPinSettings = new List<PinIOSetting>();
        private List<PinIOSetting> outputPinSettings = new List<PinIOSetting>();
        public List<PinIOSetting> InputPinSettings
        {
            get { return inputPinSettings; }
        }
        public List<PinIOSetting> OutputPinSettings
        {
            get { return outputPinSettings; }
        }
        public int InputPinCount { get; set; }
        public int OutputPinCount { get; set; }
        public int MatrixInputPinCount { get; set; }
        public int MatrixOutputPinCount { get; set; }
        /// <summary>
        /// Only postParsing writes this, from the allocated matrix pins; if allocation throws, it
        /// keeps its earlier value, which is 0 from the constructor.
        /// </summary>
        public int MatrixPinCount { get; private set; }
        public bool PraSelEnabled { get; set; }
        public bool UseGnd { get; set; }

        internal int melodyTimebase = 4;

        /// <summary>
        /// Every collection below is keyed by element name; CheckLabelExists searches them with a
        /// lower-cased key, and validate iterates several of them by key.
        /// </summary>
        public QCodeElementCollection<QCodeLabel> Labels { get; private set; }
        public IQCodeElementCollection<QCodeActionFile> ActionFiles { get; } 
            = new QCodeElementCollection<QCodeActionFile>();


        public readonly QCodeElementCollection<IQCodeInputState> InputStates = new QCodeElementCollection<IQCodeInputState>();
        public readonly QCodeElementCollection<IQCodeInstrumentFile> InstrumentFiles = new QCodeElementCollection<IQCodeInstrumentFile>();
        public readonly QCodeElementCollection<IQCodeMarkState> MelodyMarkStates = new QCodeElementCollection<IQCodeMarkState>();
        public readonly QCodeElementCollection<IQCodeMarkState> WaveMarkStates = new QCodeElementCollection<IQCodeMarkState>();
        public readonly QCodeElementCollection<IQCodeOutputState> OutputStates = new QCodeElementCollection<IQCodeOutputState>();
        public readonly QCodeElementCollection<IQCodeVoiceFile> VoiceFiles = new QCodeElementCollection<IQCodeVoiceFile>();
        public readonly QCodeElementCollection<IQCodeMarkState> ActionMarkStates = new QCodeElementCollection<IQCodeMarkState>();
        public readonly QCodeElementCollection<QCodeAsm> Asms = new QCodeElementCollection<QCodeAsm>();
        public readonly QCodeElementCollection<QCodeBgPath1> Bg1PathsImpl = new QCodeElementCollection<QCodeBgPath1>();
        public readonly QCodeElementCollection<QCodeBgPath2> Bg2PathsImpl = new QCodeElementCollection<QCodeBgPath2>();
        public readonly QCodeElementCollection<QCodeEnvelopeFile> EnvelopeFiles = new QCodeElementCollection<QCodeEnvelopeFile>();
        public readonly QCodeElementCollection<QCodeIrReceivePath> IrReceivePaths = new QCodeElementCollection<QCodeIrReceivePath>();
        public readonly QCodeElementCollection<QCodeMacro> Macros = new QCodeElementCollection<QCodeMacro>();
        public readonly QCodeElementCollection<QCodeMarkState> NoteOnStates = new QCodeElementCollection<QCodeMarkState>();
        /// <summary>
        /// Must contain an entry keyed "poweron", or validate reports that no power-on path exists.
        /// </summary>
        public readonly QCodeElementCollection<QCodePath> Paths = new QCodeElementCollection<QCodePath>();
        public readonly QCodeElementCollection<QCodeSentence> Sentences = new QCodeElementCollection<QCodeSentence>();
        public readonly QCodeElementCollection<QCodeSubroutine> Subroutines = new QCodeElementCollection<QCodeSubroutine>();
        public readonly QCodeElementCollection<QCodeSymbol> Symbols = new QCodeElementCollection<QCodeSymbol>();
        public readonly QCodeElementCollection<QCodeTable> Tables = new QCodeElementCollection<QCodeTable>();
        public readonly QCodeElementCollection<QCodeToneFile> ToneFiles = new QCodeElementCollection<QCodeToneFile>();

        

        /// <summary>
        /// True when there are no messages at all or when none has Error severity, so warnings
        /// alone don't block code generation.
        /// </summary>
        public bool CanCodeGen { get { return this.Messages.Count == 0 ? true : !this.Messages.Any(msg => msg.Severity == Quaneno.Core.MessageSeverity.Error); } }

        /// <summary>
        /// ActionFiles is created by its initializer and has no setter, so this normally returns
        /// its count; 0 is the fallback for a null collection.
        /// </summary>
        public int ActionFileCount
        {
            get
            {
                if (this.ActionFiles != null)
                {
                    return this.ActionFiles.Count;
                }

                return 0;
            }
        }

        public ActionIoModel AioSection = new ActionIoModel();
        public IQCodeMdbFile MdbFile { get; set; }

        internal bool hasFgPlayV;
        internal bool hasBg1PlayV;
        internal bool hasBg2PlayV;
        internal bool hasFgPlayVS;
        internal bool hasBg1PlayVS;
        internal bool hasBg2PlayVS;
        internal bool hasStopV;

        internal bool hasDebounceTime;
        internal bool hasDebounceTimeOver255ms;
        internal int DebounceUnit;
        internal bool havDebounceOption;
        internal bool havUse1KHZ;

        //Action specific
        internal bool hasUseActionMark;
        internal int actionMarkMaxNum;
        internal int actionMarkStateNum;
        internal bool actionmarkchannel1;
        internal bool actionmarkchannel2;
        internal bool actionmarkchannel3;
        internal bool actionmarkchannel4;
        internal bool actionmarkchannel5;
        internal bool actionmarkchannel6;
        internal bool actionmarkchannel7;
        internal bool actionmarkchannel8;

        internal int actionchannelflag1;
        internal int actionchannelflag2;
        internal int actionchannelflag3;
        internal int actionchannelflag4;
        internal int actionchannelflag5;
        internal int actionchannelflag6;
        internal int actionchannelflag7;
        internal int actionchannelflag8;

        internal List<int> actionChannels = new List<int>();
        internal bool hasStopVn1;
        internal bool hasStopVn2;
        internal bool hasStopVn3;
        internal bool hasStopVn4;
        internal bool hasPauseV;
        internal bool hasPauseV1;
        internal bool hasPauseV2;
        internal bool hasPauseV3;
        internal bool hasPauseV4;
        internal bool hasResumeV;
        internal bool hasResumeV1;
        internal bool hasResumeV2;
        internal bool hasResumeV3;
        internal bool hasResumeV4;

        internal bool hasFgPlayT;
        internal bool hasFgPlayTS;
        internal bool hasBg1PlayT;
        internal bool hasBg1PlayTS;
        internal bool hasBg2PlayT;
        internal bool hasBg2PlayTS;
        internal bool hasPauseT;
        internal bool hasStopT;
        internal bool hasResumeT;

        internal bool hasFgPlayM;
        internal bool hasFgPlayMS;
        internal bool hasBg1PlayM;
        internal bool hasBg1PlayMS;
        internal bool hasBg2PlayM;
        internal bool hasBg2PlayMS;
        internal bool hasPauseM;
        internal bool hasStopM;
        internal bool hasResumeM;

        internal bool hasFgDelay;
        internal bool hasBg1Delay;
        internal bool hasBg2Delay;
        internal bool hasSDelay;

        internal bool hasStop;
        internal bool hasStopBG;
        internal bool hasStopBG1;
        internal bool hasStopBG2;
        internal bool hasStopDelay;

        internal bool[] ActionLoop = new bool[8];
        internal bool IsDebugMode = true;

        internal bool hasLShift;
        internal bool hasRShift;
        internal bool hasLShift16;
        internal bool hasRampUp;
        internal bool hasRampDn;
        internal bool hasIrRx;
        internal bool hasFgIrTx;
        internal bool hasBg1IrTx;
        internal bool hasBg2IrTx;
        internal bool has1KHz;
        internal bool hasPctMode;
        /// <summary>
        /// Read by validate together with useOldV5x, where both being set raises the old-V5x
        /// conflict error.
        /// </summary>
        internal bool hasV5xMode;
        internal bool hasAdsrMode;

        internal bool hasInstrumentOver16;
        internal int maxCh = 1;
        internal int InstrumentCount;
        internal bool isM5xV2;
        internal bool mdbContainsMark;
        internal bool hasMelodyMarkOver16;
        internal bool hasTenuto = false;
        internal bool hasAdSmooth;
        internal bool hasTempo = false;
        internal bool hasRFC = false;
        internal bool hasChecksum = false;
        internal List<int> trValues = new List<int>();
        internal List<MicronPort> keyPortValues = new List<MicronPort>();

        internal bool hasFgPlayVR1;
        internal bool hasFgPlayVR2;
        internal bool hasFgPlayVR3;
        internal bool hasFgPlayVSR1;
        internal bool hasFgPlayVSR2;
        internal bool hasFgPlayVSR3;

        internal bool hasBg1PlayVR1;
        internal bool hasBg1PlayVR2;
        internal bool hasBg1PlayVR3;
        internal bool hasBg1PlayVSR1;
        internal bool hasBg1PlayVSR2;
        internal bool hasBg1PlayVSR3;

        internal bool hasBg2PlayVR1;
        internal bool hasBg2PlayVR2;
        internal bool hasBg2PlayVR3;
        internal bool hasBg2PlayVSR1;
        internal bool hasBg2PlayVSR2;
        internal bool hasBg2PlayVSR3;

        internal bool hasFgSingleNote;
        internal bool hasBg1SingleNote;
        internal bool hasBg2SingleNote;

        internal bool hasFgPlayMR;
        internal bool hasBg1PlayMR;
        internal bool hasBg2PlayMR;
        internal bool hasFgPlayMSR;
        internal bool hasBg1PlayMSR;
        internal bool hasBg2PlayMSR;
        internal bool hasFgPlayTR;
        internal bool hasBg1PlayTR;
        internal bool hasBg2PlayTR;
        internal bool hasFgPlayTSR;
        internal bool hasBg1PlayTSR;
        internal bool hasBg2PlayTSR;

        internal bool hasFgMultiPlayV;
        internal bool hasBg1MultiPlayV;
        internal bool hasBg2MultiPlayV;

        internal bool hasFgPlayS;
        internal bool hasBg1PlayS;
        internal bool hasBg2PlayS;

        internal bool hasPauseDown;
        internal bool hasResumeUp;

        internal bool hasMute;


        internal bool hasFgLoop;
        internal bool hasBg1Loop;
        internal bool hasBg2Loop;

        /// <summary>
        /// Set by the QioCustom setter and by postParsing when any voice file supports QIO; nothing
        /// in this class clears it.
        /// </summary>
        internal bool hasQio;

        internal bool hasFgWaitVN;
        internal bool hasBg1WaitVN;
        internal bool hasBg2WaitVN;
        internal bool hasAllWaitVN;

        internal bool hasFgWaitMN;
        internal bool hasBg1WaitMN;
        internal bool hasBg2WaitMN;

        internal bool hasFgWaitTN;
        internal bool hasBg1WaitTN;
        internal bool hasBg2WaitTN;

        internal bool hasFgWaitDN;
        internal bool hasBg1WaitDN;
        internal bool hasBg2WaitDN;
        internal bool hasAllWaitDN;

        internal bool hasFgPlayA;
        internal bool hasBg1PlayA;
        internal bool hasBg2PlayA;
        internal bool hasFgPlayAS;
        internal bool hasBg1PlayAS;
        internal bool hasBg2PlayAS;

        internal bool hasFgPlayA_AIO;
        internal bool hasBg1PlayA_AIO;
        internal bool hasBg2PlayA_AIO;
        internal bool hasFgPlayAS_AIO;
        internal bool hasBg1PlayAS_AIO;
        internal bool hasBg2PlayAS_AIO;

        internal bool hasFgWaitAN;
        internal bool hasBg1WaitAN;
        internal bool hasBg2WaitAN;
        internal bool hasAllWaitAN;

        internal bool hasStopA;
        internal bool hasResumeA;
        internal bool hasPauseA;
        internal bool hasInterruptShift4bit;
        internal bool hasInterruptShift8bit;

        internal bool hasBreakFG;
        /// <summary>
        /// Derived by postParsing as the highest 1-based index of a real path across all melody
        /// mark states; it only ever grows from 0.
        /// </summary>
        internal int maxMelodyMarkPathCount = 0;

        internal bool hasStopD1;
        internal bool hasStopD2;
        internal bool hasStopD3;
        internal bool hasPauseD1;
        internal bool hasPauseD2;
        internal bool hasPauseD3;
        internal bool hasResumeD1;
        internal bool hasResumeD2;
        internal bool hasResumeD3;
        internal bool hasPause1;
        internal bool hasPause2;
        internal bool hasPause3;
        internal bool hasResume1;
        internal bool hasResume2;
        internal bool hasResume3;
        internal int maxNoteOnCh;
        internal bool noteOnCh0;
        internal bool noteOnCh1;
        internal bool noteOnCh2;
        internal bool noteOnCh3;

        internal bool hasPAFD;
        internal bool hasPBFD;
        internal bool hasPCFD;
        internal bool hasPDFD;
        internal bool hasPEFD;
        internal bool hasPFFD;
        internal bool hasPGFD;
        internal bool hasPHFD;

        internal bool HasActionLoop;

        /// <summary>
        /// validate reports an error when both the old and new V5x flags are set, and another when
        /// the old one meets a RIFF voice file or hasV5xMode.
        /// </summary>
        internal bool useOldV5x;
        internal bool useNewV5x;

        internal bool hasFgPlayV_2;
        internal bool hasBg1PlayV_2;
        internal bool hasBg2PlayV_2;

        internal bool hasFgPlayV_2_Mute;
        internal bool hasBg1PlayV_2_Mute;
        internal bool hasBg2PlayV_2_Mute;

        internal bool HasRegAddMode;
        internal bool Ch0Used;
        internal bool Ch1Used;
        internal bool Ch2Used;
        internal bool Ch3Used;

        internal bool hasFgToneOutput;
        internal bool hasFgToneSOutput;
        internal bool hasBg1ToneOutput;
        internal bool hasBg1ToneSOutput;
        internal bool hasBg2ToneOutput;
        internal bool hasBg2ToneSOutput;
        internal bool hasCh0ToneOutput;
        internal bool hasCh1ToneOutput;
        internal int maxQioChannel;

        
        /// <summary>
        /// Runs option checks first, then chip-specific limits, element counts, the power-on path,
        /// per-element validation and V5x consistency. Each problem goes to Messages, and the
        /// method throws nothing for bad input, so callers judge the outcome with CanCodeGen.
        /// </summary>
        public void validate()
        {
            // The error collector from the context is passed on to the option block and to every
            // element's own validate.
            var c = this.Context.ServiceProvider;
            var error = c.GetService<IErrorCollect>();
            Option.validate(this, error);
            
            // MDB use on NY45B052 adds Msg_MsgBank at the MDB section; because this is an
            // if/else-if, the instrument-file check below only runs for the listed chip groups.
            if (Option.ChipGroup == ChipGroup.NY45B052
                && this.MdbFile != null)
            {
                this.Messages.Add(GetSectionLocation(SectionId.MDB),
                    QCodeErrorId.Msg_MsgBank, new object[] { });

            }
            else if(Option.ChipGroup==ChipGroup.NY45O022
                            || Option.ChipGroup==ChipGroup.NY45P022
                            || Option.ChipGroup==ChipGroup.NY45M022
                            || Option.ChipGroup==ChipGroup.NY45S022V
                            || Option.ChipGroup==ChipGroup.NY45O022_a){
                // On these chip groups any instrument file at all is reported, anchored at the MDB
                // section location.
                if (InstrumentFiles.Count > 0)
                {
                    this.Messages.Add(GetSectionLocation(SectionId.MDB),
                    QCodeErrorId.Err_SP00019, new object[] { });
                }                
            }

            // The limit is 255; for example 256 input states gives one Err_TooManyInputStates
            // message, not one per extra state.
            if (InputStates.Count > 0xff)
            {
                this.Messages.Add(GetSectionLocation(SectionId.STATE_IN),
                                 QCodeErrorId.Err_TooManyInputStates, new object[] { });
            }

            // The lookup uses the lower-case key "poweron"; a missing entry is reported at the BGM
            // section, or at NO_LOCATION if that section wasn't recorded.
            if (this.Paths.ContainsKey("poweron") == false)
            {
                this.Messages.Add(GetSectionLocation(SectionId.BGM),
                                QCodeErrorId.Err_NoPowerOnPath, new object[] { });
            }

            //Check tooo many paths.

            if (Bg1PathsImpl.Count > 0xff)
            {
                // Background path collections have the same 255 limit, each reported at its own
                // section id.
                this.Messages.Add(GetSectionLocation(SectionId.TOO_MANY_BG_PATHS),
                    QCodeErrorId.Err_TooManyBg1Paths, new object[] { });
            }
            if (Bg2PathsImpl.Count > 0xff)
            {
                this.Messages.Add(GetSectionLocation(SectionId.TOO_MANY_BG2_PATHS),
                    QCodeErrorId.Err_TooManyBg2Paths, new object[] { });
            }


            // Foreground paths, both background path sets, macros, subroutines and sentences all
            // follow one pattern: a name that is a built-in register name is reported at the
            // element's location, and that element is not validated further.
            foreach (KeyValuePair<string, QCodePath> kvp in this.Paths)
            {
                if (BuiltinRegisterNameChecker.CheckIsRegister(kvp.Key))
                {
                    this.Messages.Add(Paths[kvp.Key].Location, QCodeErrorId.Err_UsingRegisterAsPathName,
                                 new object[] { kvp.Key });
                }
                else
                {
                    // Each element validates itself with the shared error collector and service
                    // provider.
                    kvp.Value.validate(error, c);
                }
                
            }

            foreach (KeyValuePair<string, QCodeBgPath1> kvp in this.Bg1PathsImpl)
            {
                if (BuiltinRegisterNameChecker.CheckIsRegister(kvp.Key))
                {
                    this.Messages.Add(Bg1PathsImpl[kvp.Key].Location, QCodeErrorId.Err_UsingRegisterAsPathName,
                                 new object[] { kvp.Key });
                }
                else
                {
                    kvp.Value.validate(error, c);
                }
            }

            foreach (KeyValuePair<string, QCodeBgPath2> kvp in this.Bg2PathsImpl)
            {
                if (BuiltinRegisterNameChecker.CheckIsRegister(kvp.Key))
                {
                    this.Messages.Add(Bg2PathsImpl[kvp.Key].Location, QCodeErrorId.Err_UsingRegisterAsPathName,
                                 new object[] { kvp.Key });
                }
                else
                {
                    kvp.Value.validate(error, c);
                }
            }

            // IR receive paths are validated without the register-name check applied to the other
            // collections.
            foreach (KeyValuePair<string, QCodeIrReceivePath> kvp in this.IrReceivePaths)
            {
                kvp.Value.validate(error, c);
            }

            foreach (KeyValuePair<string, QCodeMacro> kvp in this.Macros)
            {
                if (BuiltinRegisterNameChecker.CheckIsRegister(kvp.Key))
                {
                    this.Messages.Add(Macros[kvp.Key].Location, QCodeErrorId.Err_UsingRegisterAsPathName,
                                 new object[] { kvp.Key });
                }
                else
                {
                    kvp.Value.validate(error, c);
                }
            }

            foreach (KeyValuePair<string, QCodeSubroutine> kvp in this.Subroutines)
            {
                if (BuiltinRegisterNameChecker.CheckIsRegister(kvp.Key))
                {
                    this.Messages.Add(Subroutines[kvp.Key].Location, QCodeErrorId.Err_UsingRegisterAsPathName,
                                 new object[] { kvp.Key });
                }
                else
                {
                    kvp.Value.validate(error, c);
                }
            }

            foreach (KeyValuePair<string, QCodeSentence> kvp in this.Sentences)
            {
                if (BuiltinRegisterNameChecker.CheckIsRegister(kvp.Key))
                {
                    this.Messages.Add(Sentences[kvp.Key].Location, QCodeErrorId.Err_UsingRegisterAsPathName,
                                       new object[] { kvp.Key });
                }
                else
                {
                    kvp.Value.validate(error, c);
                }
            }
            
           

            // Both V5x styles in one program is a conflict reported at the output-state section.
            if (this.useOldV5x && this.useNewV5x)
            {
                this.Messages.Add(GetSectionLocation(SectionId.STATE_OUT), QCodeErrorId.Err_SpXV5xmode_with_V5x,
                       new object[] { });
            }

            // Set to true if at least one voice file is of type RIFF; the loop body runs once per
            // such file, but only the flag matters.
            bool hasRiff = false;
            foreach (var voice in this.VoiceFiles.Cast<KeyValuePair<string, IQCodeVoiceFile>>()
                .Where(vf => vf.Value.FileType == QCodeVoiceFileType.RIFF))
            {
                hasRiff = true;
            }

            // The old V5x mode can't be mixed with RIFF voice files or with hasV5xMode; either
            // case adds a single Err_SpXOldV5xmode_with_V5x message.
            if ((hasRiff && this.useOldV5x)
                || (this.useOldV5x && this.hasV5xMode))
            {
                this.Messages.Add(GetSectionLocation(SectionId.STATE_OUT), QCodeErrorId.Err_SpXOldV5xmode_with_V5x,
                       new object[] { });
            }
        }

        /// <summary>
        /// Validates every step of the given path through the context's error collector and returns
        /// true whatever the steps report, so problems show up only through the collector.
        /// </summary>
        public bool InterruptCheck(QCodePath path)
        {
            var error = this.Context.ServiceProvider.GetService<IErrorCollect>();
            foreach (var s in path.StepsImpl)
            {
                s.validate(error, Context.ServiceProvider);
            }
            return true;
        }

        /// <summary>
        /// Must run after parsing has filled the options and collections. The order matters: the
        /// body is handed to Messages first, the pin mapping and profile come next, then special
        /// pins are reserved before allocation, and Option.postParsing runs last on the finished
        /// model.
        /// </summary>
        public void postParsing()
        { 
            // A body that isn't a mask ROM of that type becomes null here, because of the as cast.
            Messages.Body=Option.Body as IMicronMaskRom;           

            // Keeps a mapping supplied earlier and only creates the default NY45 setting when none
            // was given.
            if (IOPinMapping == null)
            {
                IOPinMapping = new NY45IoSetting();
            }          

            // Profile depends on the body's chip group; a missing body would throw here, before
            // the try block.
            Profile = ChipProfile.GetProfile(Option.Body.GetChipGroup());
            try
            {
                // Reset and IR options are read once to choose the special pin policy, which
                // supplies the default pins used below whenever no explicit pin option is set.
                bool hasReset = Option.IsOptionSet(OptionId.RESET);
                // IR mode TX or FG counts as using the transmitter; only the combination of reset
                // with such IR mode changes which policy the factory picks.
                bool hasIrFg = Quaneno.QCode.IR.TX.Equals(Option.GetValue(OptionId.IR)) ||
                    Quaneno.QCode.IR.FG.Equals(Option.GetValue(OptionId.IR));
                ISpecialPinPolicy policy = SpecialPinPolicyFactory.GetBy(Option.Body, hasReset && hasIrFg);

                // For each special function an explicit pin option takes priority over the policy
                // default, so e.g. a set RESETPIN reserves that pin instead of the default reset
                // pin.
                if (hasReset)
                {
                    if (Option.IsOptionSet(OptionId.RESETPIN))
                    {
                        IOPinMapping.ReservePin(NY45SpecialUsage.RESET, Option.ResetPin);
                    }
                    else
                    {
                        IOPinMapping.ReservePin(NY45SpecialUsage.RESET, policy.DefaultPinFor(NY45SpecialUsage.RESET));
                    }
                }
                // The oscillator pin is reserved only for external oscillator mode and always
                // comes from the policy, with no override option.
                if (Quaneno.Core.OscMode.External.Equals(Option.GetValue(OptionId.OSC_MODE)))
                {
                    IOPinMapping.ReservePin(NY45SpecialUsage.OSCILLATOR, policy.DefaultPinFor(NY45SpecialUsage.OSCILLATOR));
                }
                // FG mode satisfies both this check and the receive check below, so it reserves
                // both a transmit pin and a receive pin.
                if (Quaneno.QCode.IR.TX.Equals(Option.GetValue(OptionId.IR)) || Quaneno.QCode.IR.FG.Equals(Option.GetValue(OptionId.IR)))
                {
                    if (Option.IsOptionSet(OptionId.IRTXPIN))
                    {
                        IOPinMapping.ReservePin(NY45SpecialUsage.IR_TX, Option.IrTxPin);
                    }
                    else
                    {
                        IOPinMapping.ReservePin(NY45SpecialUsage.IR_TX, policy.DefaultPinFor(NY45SpecialUsage.IR_TX));
                    }
                }
                if (Quaneno.QCode.IR.RX.Equals(Option.GetValue(OptionId.IR)) || Quaneno.QCode.IR.FG.Equals(Option.GetValue(OptionId.IR)))
                {
                    if (Option.IsOptionSet(OptionId.IRRXPIN))
                    {
                        IOPinMapping.ReservePin(NY45SpecialUsage.IR_RX, Option.IrRxPin);
                    }
                    else
                    {
                        IOPinMapping.ReservePin(NY45SpecialUsage.IR_RX, policy.DefaultPinFor(NY45SpecialUsage.IR_RX));
                    }
                }
                // Serial control pins have no policy defaults: in IR mode only a data pin is
                // reserved, in SPI mode clock and data each only if their option is set, and any
                // other mode reserves nothing.
                if (Option.IsOptionSet(OptionId.SERIAL_CONTROL_MODE))
                {
                    if (Quaneno.QCode.SerialControlMode.IR.Equals(Option.SerialControlMode))
                    {
                        if (Option.IsOptionSet(OptionId.SERIAL_CONTROL_DATA))
                        {
                            IOPinMapping.ReservePin(NY45SpecialUsage.SC_IR_DATA, Option.SerialControlData);
                        }
                    }
                    else if (Quaneno.QCode.SerialControlMode.SPI.Equals(Option.SerialControlMode))
                    {
                        if (Option.IsOptionSet(OptionId.SERIAL_CONTROL_CLOCK))
                        {
                            IOPinMapping.ReservePin(NY45SpecialUsage.SC_SPI_CLOCK, Option.SerialControlClock);
                        }
                        if (Option.IsOptionSet(OptionId.SERIAL_CONTROL_DATA))
                        {
                            IOPinMapping.ReservePin(
                                NY45SpecialUsage.SC_SPI_DATA, Option.SerialControlData);
                        }
                    }
                }

                // Allocation runs only after every reservation above so reserved pins are already
                // taken before the remaining pins are assigned.
                IOPinMapping.TargetBody = Option.Body as IMicronMaskRom;
                IOPinMapping.Allocate();

                MatrixPinCount = IOPinMapping.MatrixPins.Count();
            }
            catch (Exception ex)
            {
                // Any exception from policy lookup, reservation or allocation becomes one
                // Err_ErrorOnIoAllocation message carrying the stack trace, and the rest of
                // postParsing still runs.
                Messages.Add(Quaneno.QCode.Syntax.Location.NO_LOCATION, QCodeErrorId.Err_ErrorOnIoAllocation, ex.StackTrace);
            }

            // Any voice file that supports QIO enables hasQio; the loop body only sets the flag.
            foreach (KeyValuePair<string, IQCodeVoiceFile> kvp in this.VoiceFiles.Where(kvp => kvp.Value.SupportQIO))
            {
                this.hasQio = true;
            }
            
            // Tracks the furthest real path slot used by any melody mark state. For example, slots
            // [path, no path, path, no path] give index 2 as the last real one, so the count
            // becomes 3 unless another state already set more.
            foreach (var ms in this.MelodyMarkStates)
            {
                for (int i = 0; i < ms.Value.Paths.Count; ++i)
                {
                    if (ms.Value.Paths[i].IsNoPath == false && (i + 1) > maxMelodyMarkPathCount)
                    {
                        maxMelodyMarkPathCount = (i + 1);
                    }
                }

            }

            // Runs after the model is complete, so option post-processing can see the allocated
            // pins, profile and derived flags.
            Option.postParsing(this);
        }

        /// <summary>
        /// Gets reference to the register with the specified name.
        /// </summary>
        /// <param name="registerName"></param>
        /// <returns></returns>
        internal Register GetRegisterByName(string registerName)
        {

            // Lower-casing first means the regexes only ever see lower-case text, and registerMap
            // is expected to be keyed by lower-case names such as "r5".
            registerName = registerName.ToLower();

            // General names are "r" plus digits; the second form is "x" plus digits plus an "h" or
            // "l" suffix, naming one half of a register pair.
            Regex generalRegexp = new Regex(@"^[Rr][0-9]+$");
            Regex semiGeneralRegexp = new Regex(@"^[Xx][0-9]+[HhLl]$");

            if (generalRegexp.IsMatch(registerName))
            {
                // A general name missing from registerMap throws here, because only the paired
                // form below is wrapped in a try.
                return registerMap[registerName.ToLower()];
            }
            else if (semiGeneralRegexp.IsMatch(registerName))
            {
                try
                {
                    // Strips the letters and parses the remaining digits, passing 0x400 as the
                    // second argument to the parser.
                    int mapped = StringUtils.ParseInteger(registerName.Replace("x", "").Replace("h", "").Replace("l", ""), 0x400);
                    // Pairs map onto two consecutive general registers. For example, if "x3h"
                    // parses to 3, this gives 6 and resolves to "r6", while "x3l" resolves to
                    // "r7".
                    mapped *= 2;
                    if (!registerName.EndsWith("h", StringComparison.OrdinalIgnoreCase))
                    {
                        return registerMap["r" + (mapped + 1)];
                    }
                    else
                    {
                        return registerMap["r" + mapped];
                    }
                }
                catch (Exception e)
                {
                    // A parse failure or a missing paired register is only traced, and execution
                    // falls through to return null.
                    Trace.TraceError(GetType().Name + " GetRegisterByName:" + e.Message);
                }
            }
            else
            {
                // Any other name is looked up in Registers by case-insensitive name, and the first
                // match is returned.
                foreach (Register r in Registers)
                {
                    if (r.Name.ToLower().Equals(registerName.ToLower()))
                    {
                        return r;
                    }
                }
            }
            // Reached when no register matches or when a paired name fails to resolve.
            return null;
        }


        internal int maxRegister = -1;
        /// <summary>
        /// Registers is searched linearly by name in GetRegisterByName, while registerMap gives
        /// keyed access to general registers.
        /// </summary>
        internal List<Register> Registers = new List<Register>();
        internal List<Register> Registers8Bit = new List<Register>();
        internal SortedDictionary<RegisterPage, int> RegisterPages = new SortedDictionary<RegisterPage, int>();
        internal SortedDictionary<int, PageRegisterContext> registerContexts = new SortedDictionary<int, PageRegisterContext>();
        internal HashSet<QCodeElement> validatedElemenets = new HashSet<QCodeElement>();
        /// <summary>
        /// A dictionary to hold register instances
        /// </summary>
        internal Dictionary<string, Register> registerMap = new Dictionary<string, Register>();
        /// <summary>
        /// The register maps and sets above are declared here and filled by code outside this
        /// class.
        /// </summary>
        internal bool hasRollingCode;

        /// <summary>
        /// Returns true as soon as the text names any kind of element, so callers can detect a name
        /// already in use. AIO configs, QIO settings and MDB entries are compared
        /// case-insensitively, while the keyed collections are queried with the lower-cased text.
        /// </summary>
        public bool CheckLabelExists(string text)
        {
            string label = text.ToLower();

            //AIO config.
            if (this.AioSection.Configs.Any(c => string.Compare(label, c.Label, true) == 0))
            {
                return true;
            }

            // The keyed collections are checked in a fixed order; the first hit returns, and order
            // doesn't affect the result because every check only returns true.
            if (this.ActionFiles.ContainsKey(label))
            {
                return true;
            }

            if (Asms.ContainsKey(label))
            {
                return true;
            }

            if (Bg1PathsImpl.ContainsKey(label))
            {
                return true;
            }

            if (Bg2PathsImpl.ContainsKey(label))
            {
                return true;
            }

            if (EnvelopeFiles.ContainsKey(label))
            {
                return true;
            }

            if (InputStates.ContainsKey(label))
            {
                return true;
            }

            if (Labels.ContainsKey(label))
            {
                return true;
            }

            if (Macros.ContainsKey(label))
            {
                return true;
            }

            if (MelodyMarkStates.ContainsKey(label))
            {
                return true;
            }

            if (NoteOnStates.ContainsKey(label))
            {
                return true;
            }

            if (OutputStates.ContainsKey(label))
            {
                return true;
            }

            // QIO settings are only searched when a QIO section was parsed.
            if (QioSection != null
                && QioSection.Settings.Any(s => string.Compare(label, s.Name.Text, true) == 0))
            {
                return true;
            }

            if (this.Paths.ContainsKey(label))
            {
                return true;
            }

            if (Sentences.ContainsKey(label))
            {
                return true;
            }

            if (Subroutines.ContainsKey(label))
            {
                return true;
            }

            if (Symbols.ContainsKey(label))
            {
                return true;
            }

            if (Tables.ContainsKey(label))
            {
                return true;
            }

            if (ToneFiles.ContainsKey(label))
            {
                return true;
            }

            if (VoiceFiles.ContainsKey(label))
            {
                return true;
            }

            if (WaveMarkStates.ContainsKey(label))
            {
                return true;
            }
            // MDB entry labels count as taken names when an MDB file is present.
            if (this.MdbFile != null && this.MdbFile.Entries.Any(kvp => string.Compare(kvp.Value.Label, label, StringComparison.OrdinalIgnoreCase) == 0))
            {
                return true;
            }


            // The last check looks at the internal file names inside every action file, and its
            // result becomes the method's answer.
            if (ActionFiles != null)
            {
                // action file internal file name.
                return ActionFiles.SelectMany(keys => keys.Value.InternalFiles).Any(kvp => string.Compare(kvp.Key, label, 
                    StringComparison.OrdinalIgnoreCase)==0);
            }



            return false;
        }

        /// <summary>
        /// Visits foreground, background and IR receive paths, macros, subroutines and sentences,
        /// then action, voice and tone files, in that fixed order. Tables, symbols, states,
        /// envelope and instrument files are not visited here.
        /// </summary>
        public void Accept(IQCodeModelVisitor visitor)
        {
            foreach (var v in Paths.Values)
            {
                v.Accept(visitor);
            }

            foreach (var v in Bg1PathsImpl.Values)
            {
                v.Accept(visitor);
            }

            foreach (var v in Bg2PathsImpl.Values)
            {
                v.Accept(visitor);
            }

            foreach (var v in IrReceivePaths.Values)
            {
                v.Accept(visitor);
            }

            foreach (var v in Macros.Values)
            {
                v.Accept(visitor);
            }

            foreach (var v in Subroutines.Values)
            {
                v.Accept(visitor);
            }


            foreach (var v in Sentences.Values)
            {
                v.Accept(visitor);
            }

            // Action, voice and tone files are enumerated as key/value pairs, so their values are
            // visited, in the same way as the collections visited through Values above.
            foreach (var v in this.ActionFiles)
            {
                v.Value.Accept(visitor);
            }

            foreach (var v in VoiceFiles)
            {
                v.Value.Accept(visitor);
            }

            foreach (var v in ToneFiles)
            {
                v.Value.Accept(visitor);
            }
        }
    }
}
