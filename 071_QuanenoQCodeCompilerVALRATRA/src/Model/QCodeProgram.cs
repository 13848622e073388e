/*
 * Holds the parsed model of one QCode program for the VALRATRA compiler and turns it into build
 * settings. The parser fills the named element collections and section locations. postParsing then
 * derives config flags from the voice output option, picks the chip profile, reserves special pins
 * and allocates the pin mapping, and finally hands off to the option's own postParsing. validate
 * reports program-level errors, findOperand rewrites a symbolic operand in place,
 * GetRegisterByName resolves register names through registerMap and Registers, and Accept walks
 * the code-bearing collections with a visitor. Context must be set before validate runs or before
 * postParsing can report a pin failure, and Messages must be set before CanCodeGen is read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Diagnostics;
using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Chip;
using Quaneno.QCode.Compiler.VALRATRA.IOPinMappings;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Compiler.VALRATRA.Registers;
using Quaneno.QCode.Syntax;

namespace  Quaneno.QCode.Compiler.VALRATRA.Model
{

    /// <summary>
    /// Lookups in this class lowercase their key before calling ContainsKey on a collection. They
    /// therefore find an element only if it was stored under a lowercase name.
    /// </summary>
    class QCodeProgram : IQCodeProgram, IMessageProgram
    {
        /// <summary>
        /// Supplies the service provider from which validate and the pin-mapping error path in
        /// postParsing fetch IErrorCollect. Both calls fail if the context is still null.
        /// </summary>
        private BuildEnvironment context;
        /// <summary>
        /// Collects ConfigId flags. postParsing sets the audio output flags and QIO here.
        /// </summary>
        private ProgramConfig config = new ProgramConfig();
        /// <summary>
        /// One location per section id. A second SetSectionLocation for the same id replaces the
        /// first.
        /// </summary>
        private IDictionary<SectionId, ITextLocation> sectionLocations = new Dictionary<SectionId, ITextLocation>();
        private QCodeOption option = new QCodeOption();
        /// <summary>
        /// Stays null until postParsing creates a default NY7IoSetting, unless the internal setter
        /// of IOPinMapping assigned a mapping first.
        /// </summary>
        private INY7IoInfo ioPinMapping = null;

        public List<QCodeOutputStateValue> outputValuesPtr;

        public readonly QCodeElementCollection<QCodePath> Paths = new QCodeElementCollection<QCodePath>();
        public readonly QCodeElementCollection<QCodeBgPath1> Bg1Paths = new QCodeElementCollection<QCodeBgPath1>();
        public readonly QCodeElementCollection<QCodeBgPath2> Bg2Paths = new QCodeElementCollection<QCodeBgPath2>();
        /// <summary>
        /// validate rejects more than 255 entries here.
        /// </summary>
        public readonly QCodeElementCollection<IQCodeInputState> InputStates = new QCodeElementCollection<IQCodeInputState>();
        public readonly QCodeElementCollection<IQCodeIrReceivePath> IrReceivePaths = new QCodeElementCollection<IQCodeIrReceivePath>();
        /// <summary>
        /// postParsing scans these states' path lists to compute maxMelodyMarkPathCount.
        /// </summary>
        public readonly QCodeElementCollection<IQCodeMarkState> MelodyMarkStates = new QCodeElementCollection<IQCodeMarkState>();
        public readonly QCodeElementCollection<IQCodeOutputState> OutputStates = new QCodeElementCollection<IQCodeOutputState>();
        /// <summary>
        /// A single entry with SupportQIO is enough for postParsing to set ConfigId.QIO.
        /// </summary>
        public readonly QCodeElementCollection<IQCodeVoiceFile> VoiceFiles = new QCodeElementCollection<IQCodeVoiceFile>();
        public IQCodeElementCollection<QCodeVariable> Variables { get; private set; } = new QCodeElementCollection<QCodeVariable>();

        public   IQCodeElementCollection<QCodeActionFile> ActionFiles { get; } =
            new QCodeElementCollection<QCodeActionFile>();

        public readonly QCodeElementCollection<IQCodeMarkState> ActionMarkStates = new QCodeElementCollection<IQCodeMarkState>();
        public readonly QCodeElementCollection<IQCodeQfidState> QfidStates = new QCodeElementCollection<IQCodeQfidState>();
        public readonly QCodeElementCollection<QCodeAsm> Asms = new QCodeElementCollection<QCodeAsm>();
        public readonly QCodeElementCollection<QCodeMacro> Macros = new QCodeElementCollection<QCodeMacro>();
        public readonly QCodeElementCollection<QCodeMarkState> NoteOnStates = new QCodeElementCollection<QCodeMarkState>();
        public readonly QCodeElementCollection<QCodeSentence> Sentences = new QCodeElementCollection<QCodeSentence>();
        public readonly QCodeElementCollection<QCodeSubroutine> Subroutines = new QCodeElementCollection<QCodeSubroutine>();
        public readonly QCodeElementCollection<QCodeSymbol> Symbols = new QCodeElementCollection<QCodeSymbol>();
        public readonly QCodeElementCollection<QCodeTable> Tables = new QCodeElementCollection<QCodeTable>();

        /// <summary>
        /// CheckLabelExists compares the Label of each entry in Configs case-insensitively, not
        /// through a lowercase key.
        /// </summary>
        public ActionIoModel AioSection = new ActionIoModel();
        private QCodeElementCollection<QCodeLabel> labels = new QCodeElementCollection<QCodeLabel>();

        internal Boolean IsDebugMode = true;
        internal int actionMarkMaxNum = -1;
        internal int actionMarkMinNum = -1;
        internal Boolean hasStopV;
        internal Boolean hasDirectDebounceTime;
        internal Boolean hasMatrixDebounceTime;
        internal Boolean havDebounceOption;
        internal int melodyTimebase = 4;
        internal List<Int32> actionChannels = new List<int>();
        /// <summary>
        /// One flag per slot for eight slots. All of them start false.
        /// </summary>
        internal Boolean[] ActionLoop = new Boolean[8];
        internal List<MicronPort> keyPortValues = new List<MicronPort>();

        /// <summary>
        /// Being a set, it records each element at most once, however often the element is added.
        /// </summary>
        internal HashSet<QCodeElement> validatedElemenets = new HashSet<QCodeElement>();
        internal List<Register> Registers = new List<Register>();
        internal List<Register> Registers8Bit = new List<Register>();

        internal Int32 maxCh;
        internal int InstrumentCount;

        // 2016.05.09 Add for SC Qfid 
        internal SortedDictionary<RegisterPage, Int32> RegisterPages = new SortedDictionary<RegisterPage, int>();
        internal SortedDictionary<Int32, PageRegisterContext> registerContexts = new SortedDictionary<int, PageRegisterContext>();
        /// <summary>
        /// Keyed by lowercase names of the form "r" plus a decimal index. GetRegisterByName maps
        /// both Rn and XnH/XnL names onto these keys.
        /// </summary>
        internal Dictionary<String, Register> registerMap = new Dictionary<String, Register>();
        /// <summary>
        /// Starts at -1 before any register is counted.
        /// </summary>
        internal Int32 maxRegister = -1;

        /// <summary>
        /// Set by postParsing to one more than the highest index of a real path in any melody mark
        /// state. It stays 0 when there are no such paths.
        /// </summary>
        internal int maxMelodyMarkPathCount = 0;

        public QCodeProgram()
        {
            // The counter is reset through its type rather than through an instance. Constructing
            // a program therefore restarts the id sequence that later steps draw from.
            StepIdCounter.ResetId();
        }

        public BuildEnvironment Context
        {
            get { return context; }
            set { context = value; }
        }

        public ProgramConfig Config
        {
            get { return config; }
        }

        public void SetSectionLocation(SectionId id, ITextLocation location)
        {
            sectionLocations[id] = location;
        }

        /// <summary>
        /// Falls back to Location.NO_LOCATION instead of throwing. This lets validate report an
        /// error against a section that was never declared.
        /// </summary>
        public ITextLocation GetSectionLocation(SectionId id)
        {
            if (sectionLocations.ContainsKey(id))
            {
                return sectionLocations[id];
            }

            return Location.NO_LOCATION;
        }

        public Boolean SectionExists(SectionId id)
        {
            return sectionLocations.ContainsKey(id);
        }

        public QCodeOption Option
        {
            get { return option; }
        }

        /// <summary>
        /// Body and Client read straight through to the option, so they reflect whatever the option
        /// holds at the moment they are read.
        /// </summary>
        public IMaskRom Body
        {
            get
            {
                return option.Body;
            }
        }

        public String Client
        {
            get
            {
                return option.Client;
            }
        }

        /// <summary>
        /// Assigned in postParsing from option.ChipSeries, before any pin is reserved.
        /// </summary>
        public ChipProfile Profile { get; set; }

        public MessageCollector Messages { get; set; }

        public INY7IoInfo IOPinMapping
        {
            get { return ioPinMapping; }
            // The internal setter lets a mapping be supplied before postParsing. postParsing
            // creates a default only when this is still null.
            internal set { ioPinMapping = value; }
        }

        public QCodeElementCollection<QCodeLabel> Labels
        {
            get { return labels; }
        }

        /// <summary>
        /// True when no collected message has Error severity, so warnings never block code
        /// generation and an empty collector allows it. Reading this while Messages is null throws.
        /// </summary>
        public bool CanCodeGen
        {
            get
            {
                return
                    !Messages.Any(
                        msg => msg.Severity == Quaneno.Core.MessageSeverity.Error
                        );
            }
        }

        public int ActionFileCount
        {
            get
            {
                return ActionFiles.Count;
            }
        }

        /// <summary>
        /// Optional. CheckLabelExists skips the MDB entries when this is null.
        /// </summary>
        public IQCodeMdbFile MdbFile
        {
            get; set;
        }

        /// <summary>
        /// Rewrites op in place and returns the same instance. UNKNOWN forms are first turned into
        /// SYMBOL or SHARP_SYMBOL. Any other non-symbol type comes back untouched. A name is then
        /// looked up in Symbols first, so a declared symbol takes precedence over the built-in
        /// port, register and reserved forms. Only after that are the fixed spellings tried. A name
        /// that matches nothing keeps its SYMBOL or SHARP_SYMBOL type, so later stages can still
        /// tell that it is unresolved.
        /// </summary>
        internal Operand findOperand(Operand op)
        {

            // The shared builders give a name not yet known as UNKNOWN (UNKNOWN_BIT with a bit);
            // they are resolved here as the plain and the sharp symbol forms.
            if (op.Type == SymbolType.UNKNOWN)
            {
                op.Type = SymbolType.SYMBOL;
            }
            else if (op.Type == SymbolType.UNKNOWN_BIT)
            {
                op.Type = SymbolType.SHARP_SYMBOL;
            }

            // At this point the type can only be SYMBOL or SHARP_SYMBOL, because the UNKNOWN forms
            // were converted just above.
            if (op.Type != SymbolType.SYMBOL && op.Type != SymbolType.SHARP_SYMBOL)
            {
                return op;
            }

            // The five patterns are: a port (pa to pf); Rn; an Xn register with a trailing L or H;
            // a bare Xn wide register; and a port followed by M as a port mask. Each pattern is
            // anchored at both ends, so a name must match it as a whole.
            var port = new Regex("^[Pp][a-fA-F]$");
            var reg = new Regex(@"^[Rr](?<Index>[0-9]+)$");
            var xreg = new Regex(@"^[Xx](?<Index>[0-9]+)(?<LH>[LlHh])$");
            var wreg = new Regex(@"^[Xx](?<Index>[0-9]+)$");
            var portmask = new Regex("^[Pp][a-fA-F][Mm]$");

            // Lowercasing and trimming make every later comparison case-insensitive and blind to
            // surrounding spaces. Symbol keys must be lowercase for the lookup to hit.
            String value = op.RegisterValue.ToLower().Trim();

            // Symbols or Model Variables
            if ((op.Type == SymbolType.SYMBOL) && Symbols.ContainsKey(value))
            {
                QCodeSymbol sym = Symbols[value];

                switch (sym.Type)
                {
                    case SymbolType.NUMBER:
                        op.Type = SymbolType.NUMBER;
                        op.NumberValue = sym.NumberValue;
                        break;
                    case SymbolType.PORT:
                        op.Type = SymbolType.PORT;
                        op.PortValue = sym.PortValue;
                        break;
                    case SymbolType.REGISTER:
                        op.Type = SymbolType.REGISTER;
                        // Register names are stored lowercase, so they match the registerMap keys
                        // that GetRegisterByName looks up.
                        op.RegisterValue = sym.RegisterValue.ToLower();
                        break;
                    case SymbolType.WIDE_REGISTER:
                        op.Type = SymbolType.WIDE_REGISTER;
                        op.RegisterValue = sym.RegisterValue.ToLower();
                        break;
                }
            }
            else if ((op.Type == SymbolType.SHARP_SYMBOL) && Symbols.ContainsKey(value))
            {
                QCodeSymbol sym = Symbols[value];

                switch (sym.Type)
                {
                    case SymbolType.NUMBER:
                        op.Type = SymbolType.NUMBER;
                        op.NumberValue = (sym.NumberValue & (1 << op.RegisterBitValue));
                        // The masked value is reduced to 0 or 1. For example, NumberValue 10
                        // (binary 1010) with bit 1 gives 10 & 2 = 2, which becomes 1. With bit 2
                        // it gives 10 & 4 = 0, which stays 0.
                        op.NumberValue = (op.NumberValue == 0) ? (0) : (1);
                        break;
                    case SymbolType.PORT:
                        op.Type = SymbolType.PIN; // a port bit is a pin
                        // The declared port together with the bit index gives the pin name.
                        op.PinValue = PinName.Get(sym.PortValue, op.RegisterBitValue);
                        break;
                    case SymbolType.REGISTER:
                        op.Type = SymbolType.REGISTER_BIT;
                        op.RegisterValue = sym.RegisterValue.ToLower();
                        break;
                    case SymbolType.WIDE_REGISTER:
                        op.Type = SymbolType.SHARP_WIDE_REGISTER;
                        op.RegisterValue = sym.RegisterValue.ToLower();
                        break;
                }
            }
            // Fixed values
            else if ((op.Type == SymbolType.SYMBOL))
            {
                if (port.IsMatch(value))
                {
                    op.Type = SymbolType.PORT;

                    // Since value is already lowercase and the pattern allows only a to f, these
                    // six cases cover every string that reaches this switch.
                    switch (value)
                    {
                        case "pa":
                            op.PortValue = MicronPort.PA;
                            break;
                        case "pb":
                            op.PortValue = MicronPort.PB;
                            break;
                        case "pc":
                            op.PortValue = MicronPort.PC;
                            break;
                        case "pd":
                            op.PortValue = MicronPort.PD;
                            break;
                        case "pe":
                            op.PortValue = MicronPort.PE;
                            break;
                        case "pf":
                            op.PortValue = MicronPort.PF;
                            break;
                    }
                }
                else if (reg.IsMatch(value))
                {
                    op.Type = SymbolType.REGISTER;
                    //2015/09/02 拡張レジスタ定義追加
                    Int32 index = Int32.Parse(reg.Match(value).Groups["Index"].Value);
                    op.RegisterValue = String.Format("r{0}", index, index);
                }
                else if (xreg.IsMatch(value))
                {
                    op.Type = SymbolType.REGISTER;
                    //2015/09/02 拡張レジスタ定義追加
                    Match xregParts = xreg.Match(value);
                    Int32 index = Int32.Parse(xregParts.Groups["Index"].Value);
                    // The L/H suffix is kept as matched, which is already lowercase here. For
                    // example, "x05h" becomes "x5h" with type REGISTER.
                    op.RegisterValue = String.Format("x{0}{1}", index, xregParts.Groups["LH"].Value);
                }
                else if (wreg.IsMatch(value))
                {
                    op.Type = SymbolType.WIDE_REGISTER;
                    //2015/09/02 拡張レジスタ定義追加
                    Int32 index = Int32.Parse(wreg.Match(value).Groups["Index"].Value);
                    // A bare Xn becomes a WIDE_REGISTER with its index normalized, so "x03" gives
                    // "x3".
                    op.RegisterValue = String.Format("x{0}", index);
                }
                else if ((value == "@voice") || (value == "voice"))
                {
                    // 2012.06.15 ボイスレジスタを有効に
                    op.RegisterValue = "@voice";
                    op.Type = SymbolType.RESERVED;
                }
                else if (value == "@voice0")
                {
                    op.RegisterValue = "@voice0";
                    op.Type = SymbolType.RESERVED;
                }
                else if (value == "@voice1")
                {
                    op.RegisterValue = "@voice1";
                    op.Type = SymbolType.RESERVED;
                }
                else if (value == "@voice2")
                {
                    op.RegisterValue = "@voice2";
                    op.Type = SymbolType.RESERVED;
                }
                else if (value == "@voice3")
                {
                    op.RegisterValue = "@voice3";
                    op.Type = SymbolType.RESERVED;
                }
                else if (value == "@pausev")
                {
                    op.RegisterValue = "@pausev";
                    op.Type = SymbolType.RESERVED;
                }
                else if (value == "@pausev0")
                {
                    op.RegisterValue = "@pausev0";
                    op.Type = SymbolType.RESERVED;
                }
                else if (value == "@pausev1")
                {
                    op.RegisterValue = "@pausev1";
                    op.Type = SymbolType.RESERVED;
                }
                else if (value == "@pausev2")
                {
                    op.RegisterValue = "@pausev2";
                    op.Type = SymbolType.RESERVED;
                }
                else if (value == "@pausev3")
                {
                    op.RegisterValue = "@pausev3";
                    op.Type = SymbolType.RESERVED;
                }
                else if ((value == "@melody") || (value == "melody"))
                {
                    op.RegisterValue = "@melody";
                    op.Type = SymbolType.RESERVED;
                }
                else if (value == "@pausem")
                {
                    op.RegisterValue = "@pausem";
                    op.Type = SymbolType.RESERVED;
                }
                else if ((value == "@tone") || (value == "tone"))
                {
                    op.RegisterValue = "@tone";
                    op.Type = SymbolType.RESERVED;
                }
                else if (value == "@pauset")
                {
                    op.RegisterValue = "@pauset";
                    op.Type = SymbolType.RESERVED;
                }
                else if (value == "@delay")
                {
                    op.RegisterValue = "@delay";
                    op.Type = SymbolType.RESERVED;
                }
                else if (value == "@vol")
                {
                    op.RegisterValue = "@vol";
                    op.Type = SymbolType.RESERVED;
                }
                else if (value == "checksum")
                {
                    op.RegisterValue = "checksum";
                    op.Type = SymbolType.RESERVED;
                }
                else if (value == "rfc")
                {
                    op.RegisterValue = "rfc";
                    op.Type = SymbolType.RESERVED;
                }
                else if (portmask.IsMatch(value))
                {
                    // in output_state or Input state context
                    op.Type = SymbolType.PORTMASK;
                    op.RegisterValue = value.ToLower();
                }
            }
            else if (op.Type == SymbolType.SHARP_SYMBOL)
            {
                if (port.IsMatch(value))
                {
                    op.Type = SymbolType.PIN; // a port bit is a pin
                    // The -1 placeholder is always replaced, because the port pattern plus
                    // lowercasing leaves only the six names handled below.
                    MicronPort portValue = (MicronPort)(-1);

                    switch (value)
                    {
                        case "pa":
                            portValue = MicronPort.PA;
                            break;
                        case "pb":
                            portValue = MicronPort.PB;
                            break;
                        case "pc":
                            portValue = MicronPort.PC;
                            break;
                        case "pd":
                            portValue = MicronPort.PD;
                            break;
                        case "pe":
                            portValue = MicronPort.PE;
                            break;
                        case "pf":
                            portValue = MicronPort.PF;
                            break;
                    }
                    Int32 index = op.RegisterBitValue;
                    op.PinValue = PinName.Get(portValue, index);
                }
                else if (reg.IsMatch(value))
                {
                    op.Type = SymbolType.REGISTER_BIT;
                    // 2015/09/02 拡張レジスタ定義追加
                    Int32 index = Int32.Parse(reg.Match(value).Groups["Index"].Value);
                    op.RegisterValue = String.Format("r{0}", index, index);
                }
                else if (xreg.IsMatch(value))
                {
                    op.Type = SymbolType.REGISTER_BIT;
                    // 2015/09/02 拡張レジスタ定義追加
                    Match xregParts = xreg.Match(value);
                    Int32 index = Int32.Parse(xregParts.Groups["Index"].Value);
                    op.RegisterValue = String.Format("x{0}{1}", index, xregParts.Groups["LH"].Value);
                }
                else if (wreg.IsMatch(value))
                {
                    op.Type = SymbolType.SHARP_WIDE_REGISTER;
                    // 2015/09/02 拡張レジスタ定義追加
                    Int32 index = Int32.Parse(wreg.Match(value).Groups["Index"].Value);
                    op.RegisterValue = String.Format("x{0}", index);
                }
                else if (portmask.IsMatch(value))
                {
                    // Only the type changes here. RegisterValue is left as given on the operand,
                    // unlike the plain PORTMASK case, which stores the lowercased text.
                    op.Type = SymbolType.SHARP_PORTMASK;
                }
            }

            return op;
        }

        /// <summary>
        /// Runs the option's checks first and then two program-level checks. Each failure is added
        /// to IErrorCollect at the section's location, or at NO_LOCATION when the section is
        /// absent. It throws if Context is not set.
        /// </summary>
        public void validate()
        {
            var errorCollect = (IErrorCollect)this.context.ServiceProvider.GetService(typeof(IErrorCollect));
            option.validate(this);
            // The limit is inclusive: 255 input states pass and 256 are rejected.
            if (InputStates.Count > 255)
            {
                errorCollect.Add(GetSectionLocation(SectionId.INPUT_STATE_SECTION), QCodeErrorId.M4_TOO_MANY_INPUT_STATES);
            }
            // Every program needs a path named "poweron". The key is matched as stored, so it must
            // be the lowercase form.
            if ((this.Paths.ContainsKey("poweron")) == false)
            {
                errorCollect.Add(GetSectionLocation(SectionId.PATH_SECTION), QCodeErrorId.M4_NO_POWERON_NAMED_PATH_FOUND);
            }
        }

        /// <summary>
        /// パース後の後処理を行います。
        /// </summary>
        public void postParsing()
        {
            // BOTH sets the PWM and DAC flags together. A voice output value not listed here sets
            // no audio flag.
            var voiceOutput = option.VoiceOutput;
            switch (voiceOutput)
            {
                case VoiceOutput.DAC:
                    config.Set(ConfigId.AUDIO_DAC);
                    break;
                case VoiceOutput.PP:
                    config.Set(ConfigId.AUDIO_PP);
                    break;
                case VoiceOutput.PWM:
                    config.Set(ConfigId.AUDIO_PWM);
                    break;
                case VoiceOutput.BOTH:
                    config.Set(ConfigId.AUDIO_PWM);
                    config.Set(ConfigId.AUDIO_DAC);
                    break;
            }

            Profile = ChipProfile.GetProfile(option.ChipSeries);
            // Any exception from the policy lookup, a reservation or Allocate ends the pin setup.
            // It becomes a single M5_IO_PIN_MAPPING_FAILURE error carrying the stack trace, and
            // reservations after the failing one are skipped. The voice-file, melody-mark and
            // option steps below still run.
            try
            {
                // The policy chosen for the body supplies the default pin for each special usage
                // that has no explicit pin option.
                ISpecialPinPolicy policy = SpecialPinPolicyFactory.GetBy(option.Body);

                // ここでデフォルトのピンマッピングを生成する.
                if (IOPinMapping == null)
                {
                    IOPinMapping = new NY7IoSetting();
                }
                if (option.IsOptionSet(OptionId.RESET_MODE))
                {
                    //後続では，すべて，ここで設定された IOPinMapping を参照することになります．
                    ioPinMapping.ReservePin(NY7SpecialUsage.RESET, policy.DefaultPinFor(NY7SpecialUsage.RESET));
                }

                // An explicit IR_RX_PIN wins. If that option is unset or its value is null, the
                // policy default is reserved instead.
                if (option.IR == IR.RX || option.IR == IR.ALL)
                {
                    PinName rx_pin = null;
                    if (option.IsOptionSet(OptionId.IR_RX_PIN))
                    {
                        rx_pin = (PinName)option.GetValue(OptionId.IR_RX_PIN);
                    }
                    if (rx_pin == null)
                    {
                        ioPinMapping.ReservePin(NY7SpecialUsage.IR_RX, policy.DefaultPinFor(NY7SpecialUsage.IR_RX));
                    }
                    else
                    {
                        ioPinMapping.ReservePin(NY7SpecialUsage.IR_RX, rx_pin);
                    }
                }
                if (option.IR == IR.TX || option.IR == IR.ALL)
                {
                    ioPinMapping.ReservePin(NY7SpecialUsage.IR_TX, policy.DefaultPinFor(NY7SpecialUsage.IR_TX));
                }

                // The SPI option names a port, and four of its bits are reserved: bit 0 for DATA0,
                // 1 for DATA1, 2 for CSB and 3 for CLK.
                if (option.IsOptionSet(OptionId.SPI1))
                {
                    ioPinMapping.ReservePin(NY7SpecialUsage.SPI1_CLK, PinName.Get(option.SPI1, 3));
                    ioPinMapping.ReservePin(NY7SpecialUsage.SPI1_CSB, PinName.Get(option.SPI1, 2));
                    ioPinMapping.ReservePin(NY7SpecialUsage.SPI1_DATA0, PinName.Get(option.SPI1, 0));
                    ioPinMapping.ReservePin(NY7SpecialUsage.SPI1_DATA1, PinName.Get(option.SPI1, 1));
                }

                if (option.IsOptionSet(OptionId.SPI2))
                {
                    ioPinMapping.ReservePin(NY7SpecialUsage.SPI2_CLK, PinName.Get(option.SPI2, 3));
                    ioPinMapping.ReservePin(NY7SpecialUsage.SPI2_CSB, PinName.Get(option.SPI2, 2));
                    ioPinMapping.ReservePin(NY7SpecialUsage.SPI2_DATA0, PinName.Get(option.SPI2, 0));
                    ioPinMapping.ReservePin(NY7SpecialUsage.SPI2_DATA1, PinName.Get(option.SPI2, 1));
                }

                // In IR mode a pin is reserved only when SC_IR_PIN is set. SPI mode casts both
                // option values directly, so it relies on them being set.
                if (Option.IsOptionSet(OptionId.SERIAL_CONTROL))
                {
                    if (SerialControlMode.IR.Equals(Option.GetValue(OptionId.SERIAL_CONTROL)))
                    {
                        if (option.IsOptionSet(OptionId.SC_IR_PIN))
                        {
                            PinName pin = (PinName)option.GetValue(OptionId.SC_IR_PIN);
                            //特に衝突チェックをしない．
                            //DSPでの使用状況がCompile時はわからないはず
                            ioPinMapping.ReservePin(NY7SpecialUsage.SC_IR_DATA, pin);
                        }
                    }
                    else if (SerialControlMode.SPI.Equals(Option.GetValue(OptionId.SERIAL_CONTROL)))
                    {
                        ioPinMapping.ReservePin(NY7SpecialUsage.SC_SPI_CLOCK, (PinName)option.GetValue(OptionId.SC_SPI_CLOCK_PIN));
                        ioPinMapping.ReservePin(NY7SpecialUsage.SC_SPI_DATA, (PinName)option.GetValue(OptionId.SC_IR_PIN));
                    }
                }

                // QFID_QHS_FREQ is read after QFID_FREQ and overrides it when both are set. With
                // neither frequency set, QFID_TX is reserved. Otherwise QFID_TX_GPIO is reserved.
                if (option.IsOptionSet(OptionId.QFID_FUNCTION))
                {
                    QfidFreq qfidFreq = QfidFreq.UnSet;
                    if (option.IsOptionSet(OptionId.QFID_FREQ))
                    {
                        qfidFreq = (QfidFreq)option.GetValue(OptionId.QFID_FREQ);
                    }
                    if (option.IsOptionSet(OptionId.QFID_QHS_FREQ))
                    {
                        qfidFreq = (QfidFreq)option.GetValue(OptionId.QFID_QHS_FREQ);
                    }
                    
                    if (QfidFreq.UnSet.Equals(qfidFreq))
                    {
                        ioPinMapping.ReservePin(NY7SpecialUsage.QFID_TX, policy.DefaultPinFor(NY7SpecialUsage.QFID_TX));
                    }
                    else
                    {
                        ioPinMapping.ReservePin(NY7SpecialUsage.QFID_TX_GPIO, policy.DefaultPinFor(NY7SpecialUsage.QFID_TX_GPIO));
                    }
                }
                // These QFID and RFC options carry explicit pins that are reserved as given, with
                // no policy default.
                if (Option.IsOptionSet(OptionId.QFID_EN))
                {
                    ioPinMapping.ReservePin(NY7SpecialUsage.QFID_EN, (PinName)option.GetValue(OptionId.QFID_EN));
                }
                if (option.IsOptionSet(OptionId.QFID_RX))
                {
                    ioPinMapping.ReservePin(NY7SpecialUsage.QFID_RX, (PinName)option.GetValue(OptionId.QFID_RX));
                }
                if (option.IsOptionSet(OptionId.QFID_SLOW))
                {
                    ioPinMapping.ReservePin(NY7SpecialUsage.QFID_SLOW, (PinName)option.GetValue(OptionId.QFID_SLOW));
                }

                if (option.IsOptionSet(OptionId.RFC_CX))
                {
                    ioPinMapping.ReservePin(NY7SpecialUsage.RFC_CX, (PinName)option.GetValue(OptionId.RFC_CX));
                }
                if (option.IsOptionSet(OptionId.RFC_RR))
                {
                    ioPinMapping.ReservePin(NY7SpecialUsage.RFC_RR, (PinName)option.GetValue(OptionId.RFC_RR));
                }
                if (option.IsOptionSet(OptionId.RFC_RS))
                {
                    ioPinMapping.ReservePin(NY7SpecialUsage.RFC_RS, (PinName)option.GetValue(OptionId.RFC_RS));
                }

                // Implmentationfor コンパイルオプション
                ioPinMapping.TargetBody = option.Body as IMicronMaskRom;
                // Allocate comes last so that it sees every reservation made above. TargetBody is
                // null when the body is not an IMicronMaskRom.
                ioPinMapping.Allocate();
            }
            catch (Exception ex)
            {
                // The error collector is fetched through Context, so Context must be set even on
                // this failure path.
                var errorCollect = (IErrorCollect)this.context.ServiceProvider.GetService(typeof(IErrorCollect));
                errorCollect.Add(Location.NO_LOCATION, QCodeErrorId.M5_IO_PIN_MAPPING_FAILURE, ex.StackTrace);
            }

            // Setting the QIO flag once for each qualifying file has the same effect as setting it
            // once.
            foreach (var item in VoiceFiles)
            {
                if (item.Value.SupportQIO)
                {
                    config.Set(ConfigId.QIO);
                }
            }

            // For paths [A, NoPath, B, NoPath], the last real path is at index 2, so the count
            // becomes 3. Trailing NoPath entries never raise the count, and the value only grows
            // across states.
            foreach (var item in MelodyMarkStates)
            {
                for (int i = 0; i < item.Value.Paths.Count; i++)
                {
                    if (!item.Value.Paths[i].IsNoPath)
                    {
                        if ((i + 1) > this.maxMelodyMarkPathCount)
                        {
                            this.maxMelodyMarkPathCount = i + 1;
                        }
                    }
                }
            }

            // option の設定にたいして，後処理を転嫁する
            option.postParsing(this);
        }

        /// <summary>
        /// Resister 検索メソッド
        /// 
        /// register 定義を行っていなければ　null
        /// </summary>
        /// <param name="registerName"></param>
        /// <returns></returns>
        internal Register GetRegisterByName(String registerName)
        {
            // Returns null for an unknown name. Rn is looked up directly in registerMap. An
            // XnH/XnL name maps to a pair of Rn keys: H gives r(2n) and L gives r(2n+1), so "x3h"
            // yields r6 and "x3l" yields r7. Any other name is matched case-insensitively against
            // Registers, and the first match wins.
            registerName = registerName.ToLower();
            Regex reg = new Regex(@"^[Rr][0-9]+$");
            Regex wreg = new Regex(@"[Xx][0-9]+[HhLl]");

            if (reg.IsMatch(registerName))
            {
                // An Rn with no entry in registerMap yields null.
                Register found;
                return registerMap.TryGetValue(registerName.ToLower(), out found) ? found : null;
            }
            else if (wreg.IsMatch(registerName))
            {
                // Xn[H|L]はRn,・・・

                try
                {
                    // Stripping every x, h and l leaves the digits, so "x3h" becomes "3". That
                    // index is then doubled to pick the pair.
                    int index = StringUtils.ParseInteger(registerName.Replace("x", "").Replace("h", "").Replace("l", ""), 1024);
                    index *= 2;
                    if (registerName.EndsWith("h"))
                    {
                        return registerMap["r" + index.ToString()];
                    }
                    else
                    {
                        return registerMap["r" + (index + 1).ToString()];
                    }
                }
                catch (Exception e)
                {
                    // A missing map entry or a bad number is only traced. Control falls through to
                    // the final return, so the caller gets null rather than an exception.
                    Trace.TraceError(this.GetType().Name + " GetRegisterByName:" + e.Message);
                }
            }
            else
            {
                foreach (var item in Registers)
                {
                    if (item.Name.ToLower().Equals(registerName.ToLower()))
                    {
                        return item;
                    }
                }
            }

            return null;
        }

        public bool CheckLabelExists(string text)
        {
            // Checks each named collection in turn and returns true at the first hit. The typed
            // collections rely on their keys being lowercase. The Aio configs, MDB entries and
            // inner action files are compared case-insensitively instead. A null text throws on
            // ToLower.
            var key = text.ToLower();

            if (ActionFiles.ContainsKey(key))
            {
                return true;
            }

            if (ActionMarkStates.ContainsKey(key))
            {
                return true;
            }

            if(this.AioSection.Configs.Any(c=> string.Compare(key,c.Label,true) == 0))
            {
                return true;
            }

            if (Asms.ContainsKey(key))
            {
                return true;
            }

            if (Bg1Paths.ContainsKey(key))
            {
                return true;
            }

            if (Bg2Paths.ContainsKey(key))
            {
                return true;
            }

            if (InputStates.ContainsKey(key))
            {
                return true;
            }

            if (labels.ContainsKey(key))
            {
                return true;
            }

            if (Macros.ContainsKey(key))
            {
                return true;
            }

            if (MelodyMarkStates.ContainsKey(key))
            {
                return true;
            }

            if (NoteOnStates.ContainsKey(key))
            {
                return true;
            }

            if (OutputStates.ContainsKey(key))
            {
                return true;
            }

            if (Paths.ContainsKey(key))
            {
                return true;
            }

            if (QfidStates.ContainsKey(key))
            {
                return true;
            }

            if (Sentences.ContainsKey(key))
            {
                return true;
            }

            if (Subroutines.ContainsKey(key))
            {
                return true;
            }

            if (Symbols.ContainsKey(key))
            {
                return true;
            }

            if (Tables.ContainsKey(key))
            {
                return true;
            }

            if (VoiceFiles.ContainsKey(key))
            {
                return true;
            }

            if (this.MdbFile != null)
            {
                foreach (var item in this.MdbFile.Entries)
                {
                    if(string.Equals(item.Value.Label,key, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }

            if (this.ActionFiles != null)
            {
                foreach (var item in this.ActionFiles)
                {
                    // Files nested inside action files count as labels too, matched by their key.
                    foreach (var innerFile in item.Value.InternalFiles)
                    {
                        if (string.Equals(innerFile.Key, key, StringComparison.OrdinalIgnoreCase))
                        {
                            return true;
                        }
                    }
                }
            }

            if (Variables.ContainsKey(key))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Visits the code-bearing collections in a fixed order: paths, background paths 1 and 2,
        /// IR receive paths, macros, subroutines and sentences, then action files and voice files.
        /// Input, output, mark, symbol and table collections are not visited. Within each
        /// collection the order is the collection's own enumeration order.
        /// </summary>
        public void Accept(IQCodeModelVisitor visitor)
        {
            // Paths
            foreach (var item in Paths.Values)
            {
                item.Accept(visitor);
            }

            foreach (var item in Bg1Paths.Values)
            {
                item.Accept(visitor);
            }

            foreach (var item in Bg2Paths.Values)
            {
                item.Accept(visitor);
            }

            foreach (var item in IrReceivePaths.Values)
            {
                item.Accept(visitor);
            }

            foreach (var item in Macros.Values)
            {
                item.Accept(visitor);
            }

            foreach (var item in Subroutines.Values)
            {
                item.Accept(visitor);
            }

            foreach (var item in Sentences.Values)
            {
                item.Accept(visitor);
            }

            // Assects
            foreach (var item in ActionFiles)
            {
                item.Value.Accept(visitor);
            }

            // Voice Files
            foreach (var item in VoiceFiles)
            {
                item.Value.Accept(visitor);
            }

        }
    }
}
