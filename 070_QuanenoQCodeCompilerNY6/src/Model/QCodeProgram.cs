/*
 * Holds the parsed model of one QCode program for the NY6 target: keyed collections of paths,
 * states, subroutines, symbols and other named elements, plus register tables, the special-pin
 * mapping and build configuration flags. The parser fills the collections; postParsing then
 * derives config flags and the chip profile and reserves and allocates special pins, and validate
 * checks the options and every named element, reporting through an error collector. findOperand
 * turns a raw operand name into a typed port, pin or register reference, which validateOperand
 * checks against the chip body and registerMap. Accept walks the executable elements with a
 * visitor, and CanCodeGen allows code generation only while no error message has been collected.
 */
namespace Quaneno.QCode.Compiler.NY6.Model
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Text.RegularExpressions;
    using Quaneno.Core;
    using Quaneno.QCode;
    using Quaneno.QCode.Compiler.Model;
    using Quaneno.QCode.Compiler.NY6.Model.Paths;
    using Quaneno.QCode.Compiler.NY6.Model.States;
    using Quaneno.QCode.Compiler.NY6.Model.Steps;
    using Quaneno.QCode.Compiler.NY6.Registers;
    using Quaneno.QCode.Compiler.NY6.Chip;
    using Quaneno.QCode.Compiler.NY6.IOPinMappings;
    using Quaneno.QCode.Syntax;
    using Register = Quaneno.QCode.Compiler.NY6.Register;
    using ChipGroup = Quaneno.QCode.ChipGroup;
    using QCodeOutputState = Quaneno.QCode.Compiler.NY6.Model.States.QCodeOutputState;

    /// <summary>
    /// Serves both as the program model handed to later build stages and as the message target;
    /// most collections are keyed by element name, and CheckLabelExists searches them all to detect
    /// name clashes.
    /// </summary>
    class QCodeProgram : IQCodeProgram, IMessageProgram
    {
        /// <summary>
        /// Build environment whose service provider supplies the error collector used by
        /// validateOperand and by the exception handler in postParsing, so it must be assigned
        /// before either runs.
        /// </summary>
        private BuildEnvironment context;
        private readonly ProgramConfig config = new ProgramConfig();
        private ChipProfile profile;
        private INY6IoInfo ioPinMapping;
        /// <summary>
        /// Source location of each program section, used to place errors that belong to a whole
        /// section rather than to one element.
        /// </summary>
        private readonly Dictionary<SectionId, ITextLocation> sectionLocations = new Dictionary<SectionId, ITextLocation>();
        private readonly QCodeOption option = new QCodeOption();

        public readonly QCodeElementCollection<QCodePath> Paths = new QCodeElementCollection<QCodePath>();
        public readonly QCodeElementCollection<QCodeBgPath1> Bg1Paths = new QCodeElementCollection<QCodeBgPath1>();
        public readonly QCodeElementCollection<QCodeBgPath2> Bg2Paths = new QCodeElementCollection<QCodeBgPath2>();

        public readonly QCodeElementCollection<IQCodeInputState> InputStates = new QCodeElementCollection<IQCodeInputState>();
        public readonly QCodeElementCollection<IQCodeIrReceivePath> IrReceivePaths = new QCodeElementCollection<IQCodeIrReceivePath>();
        public readonly QCodeElementCollection<IQCodeMarkState> MelodyMarkStates = new QCodeElementCollection<IQCodeMarkState>();
        public readonly QCodeElementCollection<IQCodeMarkState> WaveMarkStates = new QCodeElementCollection<IQCodeMarkState>();
        public readonly QCodeElementCollection<IQCodeOutputState> OutputStates = new QCodeElementCollection<IQCodeOutputState>();
        public readonly QCodeElementCollection<IQCodeVoiceFile> VoiceFiles = new QCodeElementCollection<IQCodeVoiceFile>();
        public readonly QCodeElementCollection<IQCodeMarkState> ActionMarkStates = new QCodeElementCollection<IQCodeMarkState>();

        public IQCodeElementCollection<QCodeVariable> Variables { get; private set; } = new QCodeElementCollection<QCodeVariable>();
        public readonly QCodeElementCollection<QCodeMacro> Macros = new QCodeElementCollection<QCodeMacro>();
        public readonly QCodeElementCollection<QCodeMarkState> NoteOnStates = new QCodeElementCollection<QCodeMarkState>();
        public readonly QCodeElementCollection<QCodeSentence> Sentences = new QCodeElementCollection<QCodeSentence>();
        public readonly QCodeElementCollection<QCodeSubroutine> Subroutines = new QCodeElementCollection<QCodeSubroutine>();
        public readonly QCodeElementCollection<QCodeSymbol> Symbols = new QCodeElementCollection<QCodeSymbol>();
        public readonly QCodeElementCollection<QCodeTable> Tables = new QCodeElementCollection<QCodeTable>();
        public readonly QCodeElementCollection<QCodeAsm> Asms = new QCodeElementCollection<QCodeAsm>();
        public IQCodeElementCollection<QCodeActionFile> ActionFiles { get; } = new QCodeElementCollection<QCodeActionFile>();
        public readonly ActionIoModel AioSection = new ActionIoModel();

        /// <summary>
        /// Collection of labels, exposed read-only through the Labels property and searched by
        /// CheckLabelExists.
        /// </summary>
        private QCodeElementCollection<QCodeLabel> labels = new QCodeElementCollection<QCodeLabel>();

        internal Boolean IsDebugMode = true;
        public List<QCodeVoiceTablePath> QCodeVoiceTablePathList = new List<QCodeVoiceTablePath>();
        public QCodeVoiceTablePath QCodeVoiceTablePathPtr;
        public List<QCodeOutputStateValue> outputValuesPtr;

        internal Boolean hasStopV;
        /// <summary>
        /// Default melody timebase of 4 unless set elsewhere.
        /// </summary>
        internal int melodyTimebase = 4;
        internal Boolean havDebounceTime = false;
        internal int DebounceUnit;
        internal Boolean havDebounceOption = false;

        internal int actionMarkMaxNum = 0;
        internal int actionMarkStateNum = 0;
        internal List<int> actionChannels = new List<int>();
        /// <summary>
        /// One loop flag per action channel, with eight entries.
        /// </summary>
        internal bool[] ActionLoop = new bool[8];

        internal int maxCh;
        internal int InstrumentCount;
        internal List<MicronPort> keyPortValues = new List<MicronPort>();

        internal HashSet<QCodeElement> validatedElemenets = new HashSet<QCodeElement>();

        /// <summary>
        /// Register list searched by name in GetRegisterByName when the name is neither an rN nor
        /// an xNh/xNl form.
        /// </summary>
        internal List<Register> Registers = new List<Register>();
        internal List<Register> Registers8Bit = new List<Register>();
        internal SortedDictionary<RegisterPage, int> RegisterPages = new SortedDictionary<RegisterPage, int>();
        internal SortedDictionary<int, PageRegisterContext> registerContexts = new SortedDictionary<int, PageRegisterContext>();
        /// <summary>
        /// Maps lower-case register names such as "r6" to registers; both GetRegisterByName and
        /// validateOperand depend on the "r" plus decimal index key form.
        /// </summary>
        internal Dictionary<String, Register> registerMap = new Dictionary<string, Register>();
        /// <summary>
        /// Highest register index known; -1 selects the REGISTER_INVALID message in
        /// validateOperand, 0 and 1 select the shorter messages, and larger values add the highest
        /// R and X names to the message.
        /// </summary>
        internal int maxRegister = -1;

        /// <summary>
        /// Number of leading path slots used by the melody mark states, computed in postParsing as
        /// one more than the highest index of any slot that holds a real path.
        /// </summary>
        internal int maxMelodyMarkPathCount = 0;

        public QCodeProgram()
        {
            // Restarts step id numbering each time a program model is created, before any steps
            // are added to it.
            StepIdCounter.ResetId();
        }
        public BuildEnvironment Context
        {
            get
            {
                return this.context;
            }
            set
            {
                this.context = value;
            }
        }
        public ProgramConfig Config
        {
            get
            {
                return config;
            }
        }

        /// <summary>
        /// Overwrites any location already recorded for the same section, so the last call wins.
        /// </summary>
        public void SetSectionLocation(SectionId id, ITextLocation location)
        {
            sectionLocations[id] = location;
        }

        /// <summary>
        /// Returns Location.NO_LOCATION for a section that was never recorded, so errors for a
        /// missing section still get a location object instead of null.
        /// </summary>
        public ITextLocation GetSectionLocation(SectionId id)
        {
            if (sectionLocations.ContainsKey(id))
            {
                return sectionLocations[id];
            }
            return Location.NO_LOCATION;
        }

        /// <summary>
        /// True only when SetSectionLocation was called for the section, which is how callers tell
        /// whether the section appeared in the source.
        /// </summary>
        public Boolean SectionExists(SectionId id)
        {
            return sectionLocations.ContainsKey(id);
        }

        public QCodeOption Option
        {
            get { return option; }
        }

        /// <summary>
        /// Mask ROM body taken from the options; validateOperand checks ports and pins against its
        /// pin list when it is an IMicronMaskRom.
        /// </summary>
        public IMaskRom Body
        {
            get { return option.Body; }
        }

        public String Client
        {
            get { return option.Client; }
        }
        public ChipProfile Profile
        {
            get
            {
                return profile;
            }
            internal set
            {
                profile = value;
            }
        }

        public MessageCollector Messages { get; set; }

        public INY6IoInfo IOPinMapping
        {
            get
            {
                return ioPinMapping;
            }
            internal set
            {
                ioPinMapping = value;
            }
        }

        public QCodeElementCollection<QCodeLabel> Labels
        {
            get { return labels; }
        }

        /// <summary>
        /// True when the collected messages hold no ERROR-severity entry; warnings do not block
        /// code generation. Messages must be assigned before this is read.
        /// </summary>
        public Boolean CanCodeGen
        {
            get
            {
                return !Messages.Any(msg => msg.Severity == MessageSeverity.ERROR);
            }
        }

        public Int32 ActionFileCount
        {
            get
            {
                return ActionFiles.Count;
            }
        }

        /// <summary>
        /// Compares each action file label with the upper-cased search text, so a match depends on
        /// labels being stored in upper case. On a hit symbolname gets the stored label and
        /// indexname the text exactly as passed, for example "walk" matching label "WALK" gives
        /// "WALK" and "walk"; on a miss both ref arguments keep their previous values and false is
        /// returned.
        /// </summary>
        public Boolean FindActionFileVioSymbol(string str, ref string symbolname,ref string indexname)
        {
            foreach (var item in ActionFiles)
            {
                for (int j = 0; j < item.Value.Labels.Count; j++)
                {
                    if (item.Value.Labels[j].Label == str.ToUpper())
                    {
                        symbolname = item.Value.Labels[j].Label;
                        indexname = str;
                        return true;
                    }
                }
            }
            return false;
        }

        public IQCodeMdbFile MelodyDatabase { get; set; }

        public QCodeSpiFlashFile SpiFile { get; set; }

        /// <summary>
        /// Resolves an operand of type VALUE or BIT in place and returns the same object; operands
        /// of any other type come back unchanged. Names are compared lower-cased and trimmed, user
        /// symbols win over built-in names, and a name that matches nothing keeps type VALUE or
        /// BIT, which validateOperand then reports as SYMBOL_NOT_FOUND.
        /// </summary>
        internal Operand findOperand(Operand op)
        {
            if (op.Type != SymbolType.VALUE && op.Type != SymbolType.BIT)
            {
                return op;
            }
            // preg matches a two-letter port name pa to pf; pabm matches the three-letter pam or
            // pbm names, which preg cannot match, so the two never overlap.
            Regex preg = new Regex("^[Pp][a-fA-F]$");
            Regex rref = new Regex("^[Rr](?<Index>[0-9]+)$");
            // The anchored patterns separate byte halves such as x3h from whole words such as x3,
            // so a name matches only one of the two.
            Regex xrefLH = new Regex("^[Xx](?<Index>[0-9]+)(?<LH>[LlHh])$");
            Regex xref = new Regex("^[Xx](?<Index>[0-9]+)$");
            Regex pabm = new Regex("^[Pp][AaBb][Mm]$");
            var name = op.RegisterValue.ToLower().Trim();
            // A plain value naming a symbol takes on the symbol's type and payload; symbols of any
            // other type leave the operand as VALUE.
            if ((op.Type == SymbolType.VALUE) && (Symbols.ContainsKey(name)))
            {
                var sym = Symbols[name];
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
                    case SymbolType.REGISTER8:
                        op.Type = SymbolType.REGISTER8;
                        op.RegisterValue = sym.RegisterValue.ToLower();
                        break;
                    case SymbolType.REGISTER16:
                        op.Type = SymbolType.REGISTER16;
                        op.RegisterValue = sym.RegisterValue.ToLower();
                        break;
                    default: break;
                }

            }
            else if ((op.Type == SymbolType.BIT) && Symbols.ContainsKey(name))
            {
                var sym = Symbols[name];
                switch (sym.Type)
                {
                    case SymbolType.NUMBER:
                        op.Type = SymbolType.NUMBER;
                        // Masks out the selected bit and then normalises it to 0 or 1; for example
                        // a symbol value of 5 (binary 101) with bit 2 gives 5 & 4 = 4, stored as
                        // 1, while bit 1 gives 0.
                        op.NumberValue = sym.NumberValue & (1 << op.RegisterBitValue);
                        op.NumberValue = (op.NumberValue == 0 ? 0 : 1);
                        break;
                    case SymbolType.PORT:
                        op.Type = SymbolType.PIN;
                        op.PinValue = PinName.Get(sym.PortValue, op.RegisterBitValue);
                        break;
                    case SymbolType.REGISTER8:
                        op.Type = SymbolType.REGISTER8BIT;
                        op.RegisterValue = sym.RegisterValue.ToLower();
                        break;
                    case SymbolType.REGISTER16:
                        op.Type = SymbolType.REGISTER16BIT;
                        op.RegisterValue = sym.RegisterValue.ToLower();
                        break;
                    default: break;
                }
            }
            else
            {
                switch (op.Type)
                {
                    case SymbolType.VALUE:
                        // A bare port name such as "pc" becomes a PORT operand for port C.
                        if (preg.IsMatch(name))
                        {
                            op.Type = SymbolType.PORT;
                            switch (name)
                            {
                                case "pa": op.PortValue = MicronPort.A; break;
                                case "pb": op.PortValue = MicronPort.B; break;
                                case "pc": op.PortValue = MicronPort.C; break;
                                case "pd": op.PortValue = MicronPort.D; break;
                                case "pe": op.PortValue = MicronPort.E; break;
                                case "pf": op.PortValue = MicronPort.F; break;
                            }
                        }
                        else
                        if (rref.IsMatch(name))
                        {
                            op.Type = SymbolType.REGISTER8;
                            // Parsing and re-formatting the index normalises leading zeros, so
                            // "r05" is stored as "r5" and matches the registerMap key form.
                            Int32 index = Int32.Parse(rref.Match(name).Groups["Index"].Value);
                            op.RegisterValue = String.Format("r{0}", index);
                        }
                        else
                        if (xrefLH.IsMatch(name))
                        {
                            op.Type = SymbolType.REGISTER8;
                            var m = xrefLH.Match(name);
                            Int32 index = Int32.Parse(m.Groups["Index"].Value);
                            // Keeps the original case of the h or l suffix from the match; the
                            // name was lower-cased earlier, so the result is for example "x3h".
                            op.RegisterValue = String.Format("x{0}{1}", index, m.Groups["LH"].Value); ;
                        }
                        else
                        if (xref.IsMatch(name))
                        {
                            // A whole x register without an h or l suffix is treated as a 16-bit
                            // register, for example "x3".
                            op.Type = SymbolType.REGISTER16;
                            Int32 index = Int32.Parse(xref.Match(name).Groups["Index"].Value);
                            op.RegisterValue = String.Format("x{0}", index); ;
                        }
                        else
                        if (name == "@voice" || name == "voice")
                        {
                           
                            op.RegisterValue = "@voice";
                            op.Type = SymbolType.COMMON_REGISTER;
                        }
                        else
                        if (name == "@voice0")
                        {

                            op.RegisterValue = "@voice0";
                            op.Type = SymbolType.COMMON_REGISTER;
                        }
                        else
                        if (name == "@voice1")
                        {

                            op.RegisterValue = "@voice1";
                            op.Type = SymbolType.COMMON_REGISTER;
                        }
                        else
                        if (name == "@voice2")
                        {

                            op.RegisterValue = "@voice2";
                            op.Type = SymbolType.COMMON_REGISTER;
                        }
                        else
                        if (name == "@voice3")
                        {

                            op.RegisterValue = "@voice3";
                            op.Type = SymbolType.COMMON_REGISTER;
                        }
                        else
                        if (name == "@pausev")
                        {
                            op.RegisterValue = "@pausev";
                            op.Type = SymbolType.COMMON_REGISTER;
                        }
                        else
                        if (name == "@pausev0")
                        {
                            op.RegisterValue = "@pausev0";
                            op.Type = SymbolType.COMMON_REGISTER;
                        }
                        else
                        if (name == "@pausev1")
                        {
                            op.RegisterValue = "@pausev1";
                            op.Type = SymbolType.COMMON_REGISTER;
                        }
                        else
                        if (name == "@pausev2")
                        {
                            op.RegisterValue = "@pausev2";
                            op.Type = SymbolType.COMMON_REGISTER;
                        }
                        else
                        if (name == "@pausev3")
                        {
                            op.RegisterValue = "@pausev3";
                            op.Type = SymbolType.COMMON_REGISTER;
                        }
                        else
                        if (name == "@melody" || name == "melody")
                        {
                            op.RegisterValue = "@melody";
                            op.Type = SymbolType.COMMON_REGISTER;
                        }
                        else
                        if (name == "@pausem")
                        {
                            op.RegisterValue = "@pausem";
                            op.Type = SymbolType.COMMON_REGISTER;
                        }
                        else
                        if (name == "@tone" || name == "tone")
                        {
                            op.RegisterValue = "@tone";
                            op.Type = SymbolType.COMMON_REGISTER;
                        }
                        else
                        if (name == "@pauset")
                        {
                            op.RegisterValue = "@pauset";
                            op.Type = SymbolType.COMMON_REGISTER;
                        }
                        else
                        if (name == "@delay")
                        {
                            op.RegisterValue = "@delay";
                            op.Type = SymbolType.COMMON_REGISTER;
                        }
                        else
                        if (name == "@vol")
                        {
                            op.RegisterValue = "@vol";
                            op.Type = SymbolType.COMMON_REGISTER;
                        }
                        else
                        if (name == "checksum")
                        {
                            op.RegisterValue = "checksum";
                            op.Type = SymbolType.COMMON_REGISTER;
                        }
                        else
                        if (name == "rfc")
                        {
                            op.RegisterValue = "rfc";
                            op.Type = SymbolType.COMMON_REGISTER;
                        }
                        break;
                    case SymbolType.BIT:
                        // A bit on a port name becomes a single pin, for example "pb" with bit 2
                        // becomes pin B2 through PinName.Get.
                        if (preg.IsMatch(name))
                        {
                            op.Type = SymbolType.PIN;
                            // Starts from an out-of-range port value; every name preg accepts is
                            // then assigned a real port by the switch.
                            MicronPort port = (MicronPort)(-1);
                            switch (name)
                            {
                                case "pa": port = MicronPort.A; break;
                                case "pb": port = MicronPort.B; break;
                                case "pc": port = MicronPort.C; break;
                                case "pd": port = MicronPort.D; break;
                                case "pe": port = MicronPort.E; break;
                                case "pf": port = MicronPort.F; break;
                            }
                            Int32 bitIndex = op.RegisterBitValue;
                            op.PinValue = PinName.Get(port, bitIndex);
                        }
                        else
                        if (rref.IsMatch(name))
                        {
                            op.Type = SymbolType.REGISTER8BIT;
                            Int32 index = Int32.Parse(rref.Match(name).Groups["Index"].Value);
                            op.RegisterValue = String.Format("r{0}", index);
                        }
                        else
                        if (xrefLH.IsMatch(name))
                        {
                            op.Type = SymbolType.REGISTER8BIT;
                            var m = xrefLH.Match(name);
                            Int32 index = Int32.Parse(m.Groups["Index"].Value);
                            op.RegisterValue = String.Format("x{0}{1}", index, m.Groups["LH"].Value); ;
                        }
                        else
                        if (xref.IsMatch(name))
                        {
                            op.Type = SymbolType.REGISTER16BIT;
                            Int32 index = Int32.Parse(xref.Match(name).Groups["Index"].Value);
                            op.RegisterValue = String.Format("x{0}", index); ;
                        }
                        else
                        if (pabm.IsMatch(name))
                        {
                            op.Type = SymbolType.SLEEP_MODE_STACK_BIT;
                        }
                        break;
                    default:
                        break;
                }
            }
            return op;
        }
        /// <summary>
        /// Reports problems with an operand already passed through findOperand to the error
        /// collector taken from Context, without throwing. An operand still typed VALUE or BIT
        /// means no symbol or built-in name matched, and one operand can produce more than one
        /// error, for example an unknown register together with an out-of-range bit.
        /// </summary>
        internal void validateOperand(Operand op, ITextLocation location)
        {
            var ec = Context.ServiceProvider.GetService<IErrorCollect>();

            if (op.Type == SymbolType.VALUE)
            {
                ec.Add(location, QCodeErrorId.SYMBOL_NOT_FOUND, op.RegisterValue);
            }
            else if (op.Type == SymbolType.BIT)
            {
                ec.Add(location, QCodeErrorId.SYMBOL_NOT_FOUND, op.RegisterValue + "." + op.RegisterBitValue.ToString());
            }
            if (op.Type == SymbolType.PORT)
            {
                // A port is valid only when the body is a Micron mask ROM that has at least one
                // pin on that port; any other body rejects every port.
                if (option.Body is IMicronMaskRom)
                {
                    if (!(option.Body as IMicronMaskRom).Pins.Any(o => o.Port == op.PortValue))
                    {
                        ec.Add(location, QCodeErrorId.PORT_INVAILD, op.PortValue.ToString());
                        return;
                    }
                }
                else
                {
                    ec.Add(location, QCodeErrorId.PORT_INVAILD, op.PortValue.ToString());
                    return;
                }

            }
            else if (op.Type == SymbolType.PIN)
            {
                if (option.Body is IMicronMaskRom)
                {
                    // A pin must match both port and pin number of an entry in the body's pin
                    // list.
                    if (!(option.Body as IMicronMaskRom).Pins.Any(o => (o.Port == op.PinValue.Port) && (o.Feet == op.PinValue.Feet)))
                    {
                        ec.Add(location, QCodeErrorId.PIN_INVALID, op.PinValue.ToString());
                        return;
                    }
                }
                else
                {
                    ec.Add(location, QCodeErrorId.PIN_INVALID, op.PinValue.ToString());
                    return;
                }
            }
            else
            if (op.Type == SymbolType.REGISTER8 || op.Type == SymbolType.REGISTER8BIT)
            {
                // For rN names the exact lower-case name must be in registerMap.
                if (op.RegisterValue.StartsWith("r", StringComparison.OrdinalIgnoreCase))
                {
                    if (!registerMap.ContainsKey(op.RegisterValue.ToLower()))
                    {
                        if (maxRegister == -1)
                        {
                            ec.Add(location, QCodeErrorId.REGISTER_INVALID, op.RegisterValue);
                        }
                        else if (maxRegister == 0)
                        {
                            ec.Add(location, QCodeErrorId.REGISTER_INVALID_2, op.RegisterValue);
                        }
                        else if (maxRegister == 1)
                        {
                            ec.Add(location, QCodeErrorId.REGISTER_INVALID_3, op.RegisterValue, "R" + maxRegister.ToString());
                        }
                        else if ((maxRegister % 2) == 0)
                        {
                            // For an even maxRegister the highest X index is (maxRegister - 1) /
                            // 2, so 6 gives R6 and X2; for an odd value it is maxRegister / 2, so
                            // 7 gives R7 and X3.
                            ec.Add(location, QCodeErrorId.REGISTER_INVALID_4, op.RegisterValue, "R" + maxRegister.ToString(), "X" + ((maxRegister - 1) / 2).ToString());
                        }
                        else
                        {
                            ec.Add(location, QCodeErrorId.REGISTER_INVALID_4, op.RegisterValue, "R" + maxRegister.ToString(), "X" + (maxRegister / 2).ToString());
                        }
                    }
                    // Bit positions on 8-bit registers are limited to 0 to 3 in this check.
                    if ((op.Type == SymbolType.REGISTER8BIT) && (op.RegisterBitValue > 3))
                    {
                        ec.Add(location, QCodeErrorId.REGISTER_BIT_RANGE_INVALID, op.RegisterValue, "3");
                        return;
                    }
                }
                else
                   if (op.RegisterValue.StartsWith("x", StringComparison.OrdinalIgnoreCase) &&
                    (op.RegisterValue.EndsWith("h", StringComparison.OrdinalIgnoreCase) ||
                    op.RegisterValue.EndsWith("l", StringComparison.OrdinalIgnoreCase)))
                {
                    // Stripping x, h and l leaves the decimal index, and doubling it gives the low
                    // register of the pair, so "x3l" checks for "r6" in registerMap.
                    Int32 index = StringUtils.ParseInteger(op.RegisterValue.ToLower().Replace("x", "").Replace("h", "").Replace("l", ""), 1024);
                    index *= 2;
                    if (!registerMap.ContainsKey("r" + index.ToString()))
                    {
                        if (maxRegister == -1)
                        {
                            ec.Add(location, QCodeErrorId.REGISTER_INVALID, op.RegisterValue);
                        }
                        else if (maxRegister == 0)
                        {
                            ec.Add(location, QCodeErrorId.REGISTER_INVALID_2, op.RegisterValue);
                        }
                        else if (maxRegister == 1)
                        {
                            ec.Add(location, QCodeErrorId.REGISTER_INVALID_3, op.RegisterValue, "R" + maxRegister.ToString());
                        }
                        else if ((maxRegister % 2) == 0)
                        {
                            ec.Add(location, QCodeErrorId.REGISTER_INVALID_4, op.RegisterValue, "R" + maxRegister.ToString(), "X" + ((maxRegister - 1) / 2).ToString());
                        }
                        else
                        {
                            ec.Add(location, QCodeErrorId.REGISTER_INVALID_4, op.RegisterValue, "R" + maxRegister.ToString(), "X" + (maxRegister / 2).ToString());
                        }

                    }
                    if ((op.Type == SymbolType.REGISTER8BIT) && (op.RegisterBitValue > 3))
                    {
                        ec.Add(location, QCodeErrorId.REGISTER_BIT_RANGE_INVALID, op.RegisterValue, "3");
                        return;
                    }
                }
            }
            else if (op.Type == SymbolType.REGISTER16 || op.Type == SymbolType.REGISTER16BIT)
            {
                // A 16-bit register xN is valid when its first byte register r(2N) exists, for
                // example "x4" checks "r8".
                Int32 index = StringUtils.ParseInteger(op.RegisterValue.Replace("x", ""), 1024);
                index *= 2;
                if (!registerMap.ContainsKey("r" + index.ToString()))
                {
                    if (maxRegister == -1)
                    {
                        ec.Add(location, QCodeErrorId.REGISTER_INVALID, op.RegisterValue);
                    }
                    else if (maxRegister == 0)
                    {
                        ec.Add(location, QCodeErrorId.REGISTER_INVALID_2, op.RegisterValue);
                    }
                    else if (maxRegister == 1)
                    {
                        ec.Add(location, QCodeErrorId.REGISTER_INVALID_3, op.RegisterValue, "R" + maxRegister.ToString());
                    }
                    else if ((maxRegister % 2) == 0)
                    {
                        ec.Add(location, QCodeErrorId.REGISTER_INVALID_4, op.RegisterValue, "R" + maxRegister.ToString(), "X" + ((maxRegister - 1) / 2).ToString());
                    }
                    else
                    {
                        ec.Add(location, QCodeErrorId.REGISTER_INVALID_4, op.RegisterValue, "R" + maxRegister.ToString(), "X" + (maxRegister / 2).ToString());
                    }

                }
                // Bits on 16-bit registers are limited to 0 to 7.
                if ((op.Type == SymbolType.REGISTER16BIT) && (op.RegisterBitValue > 7))
                {
                    ec.Add(location, QCodeErrorId.REGISTER_BIT_RANGE_INVALID, op.RegisterValue, "7");
                    return;
                }
            }
            else if (op.Type == SymbolType.COMMON_REGISTER )
            {
                // "@tone" is reported as a register that may not be set.
                if (op.RegisterValue == "@tone" || (op.RegisterValue == "@pauset"&& op.RegisterValue == "rfc"))
                {
                    ec.Add(location, QCodeErrorId.REGISTER_IS_DENY_TO_SET, op.RegisterValue);
                    return;
                }
            }
            else
            if (op.Type == SymbolType.SPCIAL_REGISTER8 || op.Type == SymbolType.SPCIAL_REGISTER8BIT)
            {
                // "tempo" is reported as not accessible on every chip group, and the chip-specific
                // checks below still run.
                if (op.RegisterValue == "tempo")
                {
                    ec.Add(location, QCodeErrorId.REGISTER_IS_DENY_TO_ACCESS, op.RegisterValue);
                }
                // The MA0005xC and MA0005xD groups run their own access and bit-range rules and
                // return; MA0006xD falls through to the shared bit-range check after the switch,
                // and any other group returns with no further checks.
                switch (option.ChipSeries)
                {
                    case ChipGroup.MA0005xC:
                        {
                            // On MA0005xC only pam and pbm are accessible among the port mode
                            // registers, and only their bits are range-checked.
                            if (op.RegisterValue == "pcm" || op.RegisterValue ==  "pdm" || op.RegisterValue ==  "pem" || op.RegisterValue == "pfm")
                            {
                                ec.Add(location, QCodeErrorId.REGISTER_IS_DENY_TO_ACCESS, op.RegisterValue);
                            }
                            if ((op.Type == SymbolType.SPCIAL_REGISTER8BIT) && ((op.RegisterValue == "pam") || (op.RegisterValue == "pbm")))
                            {
                                if (op.RegisterBitValue > 3)
                                {
                                    ec.Add(location, QCodeErrorId.REGISTER_BIT_RANGE_INVALID, op.RegisterValue, "3");
                                    return;
                                }
                            }
                            return;
                        }
                    case ChipGroup.MA0005xD:
                        {
                            // On MA0005xD pem and pfm are denied while pam to pdm are accessible
                            // with bits 0 to 3.
                            if (op.RegisterValue == "pem" || op.RegisterValue == "pfm")
                            {
                                ec.Add(location, QCodeErrorId.REGISTER_IS_DENY_TO_ACCESS, op.RegisterValue);
                            }
                            if ((op.Type == SymbolType.SPCIAL_REGISTER8BIT) && ((op.RegisterValue == "pam") || (op.RegisterValue == "pbm") || (op.RegisterValue == "pcm") || (op.RegisterValue == "pdm")))
                            {
                                if (op.RegisterBitValue > 3)
                                {
                                    ec.Add(location, QCodeErrorId.REGISTER_BIT_RANGE_INVALID, op.RegisterValue, "3");
                                    return;
                                }
                            }
                            return;
                        }
                    case ChipGroup.MA0006xD:
                        {
                            break;
                        }
                    default: return;
                }

                // Reached only for MA0006xD, where all six port mode registers from pam to pfm are
                // accessible with bits 0 to 3.
                if (op.Type == SymbolType.SPCIAL_REGISTER8BIT)
                {
                    if ((op.RegisterValue == "pam") ||
                        (op.RegisterValue == "pbm") ||
                        (op.RegisterValue == "pcm") ||
                        (op.RegisterValue == "pdm") ||
                        (op.RegisterValue == "pem") ||
                        (op.RegisterValue == "pfm")
                        )
                    {
                        if (op.RegisterBitValue > 3)
                        {
                            ec.Add(location, QCodeErrorId.REGISTER_BIT_RANGE_INVALID, op.RegisterValue, "3");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks the whole program after parsing: the options first, then global limits, then each
        /// named element. Elements whose name is a built-in register name are reported instead of
        /// being validated further.
        /// </summary>
        public void validate(IErrorCollect ec, IServiceProvider provider)
        {
            option.validate(this);

            // At most 255 input states are allowed; the error is placed at the input state
            // section, or at no location when that section was never recorded.
            if (InputStates.Count > 255)
            {
                ec.Add(GetSectionLocation(SectionId.INPUT_STATE), QCodeErrorId.INPUT_STATE_NUMBER_EXCEEDED);
            }
            // The path collection is looked up with the lower-case key "poweron"; a program
            // without that path is reported at the path section.
            if (!Paths.ContainsKey("poweron"))
            {
                ec.Add(GetSectionLocation(SectionId.PATH), QCodeErrorId.POWER_ON_PATH_REQUIRED);
            }

            foreach (var pair in Paths)
            {
                if (!BuiltinRegisterNameChecker.CheckIsRegister(pair.Key))
                {
                    pair.Value.validate(ec, provider);
                }
                else {
                    ec.Add(Paths[pair.Key].Location, QCodeErrorId.BUILD_IN_ID_USER_NAME, pair.Key);
                }
            }
            foreach (var pair in Bg1Paths)
            {
                if (!BuiltinRegisterNameChecker.CheckIsRegister(pair.Key))
                {
                    pair.Value.validate(ec, provider);
                }
                else
                {
                    ec.Add(Bg1Paths[pair.Key].Location, QCodeErrorId.BUILD_IN_ID_USER_NAME);
                }
            }
            foreach (var pair in Bg2Paths)
            {
                if (!BuiltinRegisterNameChecker.CheckIsRegister(pair.Key))
                {
                    pair.Value.validate(ec, provider);
                }
                else
                {
                    ec.Add(Bg2Paths[pair.Key].Location, QCodeErrorId.BUILD_IN_ID_USER_NAME);
                }
            }

            // Only action mark states of the concrete QCodeActionMarkState type are validated;
            // OfType skips any other implementation.
            foreach (var mark in ActionMarkStates.Select(o => o.Value).OfType<QCodeActionMarkState>())
            {
                mark.validate(ec, provider);
            }
            // IR receive paths are validated with no check of their names against built-in
            // register names.
            foreach (var pair in IrReceivePaths)
            {
                (pair.Value as QCodeIrReceivePath).validate(ec, provider);
            }
            foreach (var pair in Subroutines)
            {
                if (!BuiltinRegisterNameChecker.CheckIsRegister(pair.Key))
                {
                    pair.Value.validate(ec, provider);
                }
                else
                {
                    ec.Add(Subroutines[pair.Key].Location, QCodeErrorId.BUILD_IN_ID_USER_NAME);
                }
            }
            foreach (var pair in Sentences)
            {
                if (!BuiltinRegisterNameChecker.CheckIsRegister(pair.Key))
                {
                    pair.Value.validate(ec, provider);
                }
                else
                {
                    ec.Add(Sentences[pair.Key].Location, QCodeErrorId.BUILD_IN_ID_USER_NAME);
                }
            }

        }

        /// <summary>
        /// Derives build settings from the parsed options and must run before validate and code
        /// generation. It sets audio config flags, loads the chip profile, reserves special-purpose
        /// pins and allocates the rest, turns on QIO when any voice file supports it, computes
        /// maxMelodyMarkPathCount, lets output states collect their information and finally lets
        /// the options run their own post-parse step.
        /// </summary>
        public void postParsing()
        {
            var voiceOutput = option.VoiceOutput;
            switch (voiceOutput)
            {
                case VoiceOutput.PP:

                    config.Set(ConfigId.AUDIO_PP);
                    break;
                case VoiceOutput.PWM:
                    config.Set(ConfigId.AUDIO_PWM);
                    break;
                case VoiceOutput.DAC:
                    config.Set(ConfigId.AUDIO_DAC);
                    break;
                // PWMDAC output sets both the PWM and DAC flags; any other voice output value sets
                // no audio flag.
                case VoiceOutput.PWMDAC:
                    config.Set(ConfigId.AUDIO_PWM);
                    config.Set(ConfigId.AUDIO_DAC);
                    break;
            }

            profile = ChipProfile.GetProfile(option.ChipSeries);

            // Any exception while reserving or allocating pins is reported as an internal error
            // carrying the stack trace, and the remaining post-parse steps still run.
            try
            {
                ISpecialPinPolicy policy = SpecialPinPolicyFactory.GetBy(option.Body);

                // A mapping assigned from outside is kept; a new NY6IoSetting is created only when
                // none exists yet.
                if (IOPinMapping == null)
                {
                    IOPinMapping = new NY6IoSetting();
                }

                if (option.IsOptionSet(OptionId.RESET) == true)
                {
                    ioPinMapping.ReservePin(NY6SpecialUsage.RESET, policy.DefaultPinFor(NY6SpecialUsage.RESET));
                }

                // The IR receive pin comes from the IR_RX_PIN option when it is set and holds a
                // pin, otherwise from the body's default pin policy.
                if (option.IR == IR.RX || option.IR == IR.TXRX)
                {
                    PinName setting = null;

                    if (option.IsOptionSet(OptionId.IR_RX_PIN) == true)
                    {
                        setting = (PinName)option.GetValue(OptionId.IR_RX_PIN);
                    }

                    if (setting == null)
                    {
                        ioPinMapping.ReservePin(NY6SpecialUsage.IR_RX, policy.DefaultPinFor(NY6SpecialUsage.IR_RX));
                    }
                    else
                    {
                        ioPinMapping.ReservePin(NY6SpecialUsage.IR_RX, setting);
                    }
                }

                if (option.IR == IR.TX || option.IR == IR.TXRX)
                {
                    ioPinMapping.ReservePin(NY6SpecialUsage.IR_TX, policy.DefaultPinFor(NY6SpecialUsage.IR_TX));
                }

                // SPI takes the fixed pins B0 to B3 for chip select, clock, data0 and data1.
                if (option.IsOptionSet(OptionId.SPI_SET) == true)
                {
                    ioPinMapping.ReservePin(NY6SpecialUsage.SPI_CSB, PinName.Get(MicronPort.B, 0));
                    ioPinMapping.ReservePin(NY6SpecialUsage.SPI_CLK, PinName.Get(MicronPort.B, 1));
                    ioPinMapping.ReservePin(NY6SpecialUsage.SPI_DATA0, PinName.Get(MicronPort.B, 2));
                    ioPinMapping.ReservePin(NY6SpecialUsage.SPI_DATA1, PinName.Get(MicronPort.B, 3));
                }

                if (Option.IsOptionSet(OptionId.SERIAL_CONTROL) == true)
                {
                    // One-IO serial control reserves its data pin only when SERIAL_IO_PIN is set,
                    // while SPI serial control reads both the clock and IO pin options directly.
                    if (SerialControlMode.ONEIO.Equals(Option.GetValue(OptionId.SERIAL_CONTROL)))
                    {
                        if(option.IsOptionSet(OptionId.SERIAL_IO_PIN))
                        {
                            var serialioPin = (PinName)option.GetValue(OptionId.SERIAL_IO_PIN);
                            ioPinMapping.ReservePin(NY6SpecialUsage.SC_IR_DATA, serialioPin);
                        }
                    }
                    else if (SerialControlMode.SPI.Equals(Option.GetValue(OptionId.SERIAL_CONTROL)))
                    {
                        ioPinMapping.ReservePin(NY6SpecialUsage.SC_SPI_CLOCK, (PinName)option.GetValue(OptionId.SERIAL_CLOCK_PIN));
                        ioPinMapping.ReservePin(NY6SpecialUsage.SC_SPI_DATA, (PinName)option.GetValue(OptionId.SERIAL_IO_PIN));
                    }
                }

                if (option.IsOptionSet(OptionId.COMPARATOR) == true)
                {
                    // The comparator is reserved only when the option is switched ON, taking A1
                    // for the minus input and A0 for the plus input.
                    if (OptionSwitch.ON.Equals(option.GetValue(OptionId.COMPARATOR)))
                    {
                        ioPinMapping.ReservePin(NY6SpecialUsage.COMPARATOR_MINUS, PinName.Get(MicronPort.A, 1));
                        ioPinMapping.ReservePin(NY6SpecialUsage.COMPARATOR_PLUS, PinName.Get(MicronPort.A, 0));
                    }
                }

                if (option.IsOptionSet(OptionId.RFC_CX) == true)
                {
                    ioPinMapping.ReservePin(NY6SpecialUsage.RFC_CX, (PinName)option.GetValue(OptionId.RFC_CX));
                }

                if (option.IsOptionSet(OptionId.RFC_RR) == true)
                {
                    ioPinMapping.ReservePin(NY6SpecialUsage.RFC_RR, (PinName)option.GetValue(OptionId.RFC_RR));
                }

                if (option.IsOptionSet(OptionId.RFC_RS) == true)
                {
                    ioPinMapping.ReservePin(NY6SpecialUsage.RFC_RS, (PinName)option.GetValue(OptionId.RFC_RS));
                }

                // The target body is assigned after every reservation and just before Allocate, so
                // allocation sees the complete set of reserved pins.
                ioPinMapping.TargetBody = option.Body as IMicronMaskRom;
                ioPinMapping.Allocate();
            }
            catch (Exception e)
            {
                var ec = Context.ServiceProvider.GetService<IErrorCollect>();
                ec.Add(Location.NO_LOCATION, QCodeErrorId.INTERNAL_ERROR, e.StackTrace);
            }

            foreach (var pair in VoiceFiles)
            {
                if (pair.Value.SupportQIO)
                {
                    config.Set(ConfigId.QIO);
                }
            }

            // Only slots whose path is real count; for a mark state with slots [path, no path,
            // path, no path] the count becomes 3. The field is not reset here, so it keeps the
            // largest value across all mark states.
            foreach (var pair in MelodyMarkStates)
            {
                for (Int32 i = 0; i < pair.Value.Paths.Count; i++)
                {
                    if (pair.Value.Paths[i].IsNoPath == false)
                    {
                        if (i + 1 > maxMelodyMarkPathCount)
                        {
                            maxMelodyMarkPathCount = i + 1;
                        }
                    }
                }
            }
            foreach (var pair in OutputStates)
            {
                ((QCodeOutputState)pair.Value).collectInformation(this);
            }
            // Runs last, after the profile, pin mapping and config flags are in place.
            option.postParsing(this);
        }

        /// <summary>
        /// Looks up a register by name, case-insensitively. rN names use the registerMap indexer,
        /// which throws KeyNotFoundException when the key is missing; xNh and xNl names are mapped
        /// onto their byte registers; any other name is searched in Registers, and null is returned
        /// when nothing matches.
        /// </summary>
        internal Register GetRegisterByName(String registerName)
        {
            registerName = registerName.ToLower();
            // The r pattern is anchored, so only a whole "rN" name takes the registerMap path; a
            // name such as "ptr1" is looked up by name.
            Regex rref = new Regex("^[Rr][0-9]+$");
            // This pattern is not anchored, so any name that contains an x, digits and an h or l
            // in sequence takes the byte-register path.
            Regex xref = new Regex("[Xx][0-9]+[HhLl]");

            if (rref.IsMatch(registerName))
            {
                return registerMap[registerName.ToLower()];
            }

            if (xref.IsMatch(registerName))
            {
                try
                {
                    Int32 index = StringUtils.ParseInteger(registerName.Replace("x", "").Replace("h", "").Replace("l", ""), 1024);
                    index *= 2;
                    // The h half maps to r(2N) and the l half to r(2N+1), so "x3h" gives r6 and
                    // "x3l" gives r7; a failed parse or a missing key is traced and returns null.
                    if (registerName.EndsWith("h", StringComparison.OrdinalIgnoreCase))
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
                    Trace.TraceError(this.GetType().Name+" GetRegisterByName:"+e.Message);
                    return null;
                }
            }

            foreach (Register reg in Registers)
            {
                if (reg.Name.ToLower().Equals(registerName.ToLower()))
                {
                    return reg;
                }
            }

            return null;
        }

        /// <summary>
        /// Reports whether a name is already used by any element of the program, returning on the
        /// first hit. The name is lower-cased before the keyed lookups, while the action IO
        /// configs, melody database entries and action file internal files are compared without
        /// regard to case.
        /// </summary>
        public Boolean CheckLabelExists(String text)
        {
            String label = text.ToLower();


            if (AioSection.Configs.Any(c => string.Compare(label, c.Label, true) == 0))
            {
                return true;
            }

            if (ActionFiles.ContainsKey(label))
            {
                return true;
            }
            if (ActionMarkStates.ContainsKey(label))
            {
                return true;
            }
            if (Asms.ContainsKey(label))
            {
                return true;
            }
            if (Bg1Paths.ContainsKey(label))
            {
                return true;
            }
            if (Bg2Paths.ContainsKey(label))
            {
                return true;
            }
            if (InputStates.ContainsKey(label))
            {
                return true;
            }
            if (labels.ContainsKey(label))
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
            if (Paths.ContainsKey(label))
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

            if (VoiceFiles.ContainsKey(label))
            {
                return true;
            }
            if (WaveMarkStates.ContainsKey(label))
            {
                return true;
            }

            // Melody database entries count only when a database has been assigned.
            if (MelodyDatabase != null)
            {
                foreach (var pair in MelodyDatabase.Entries)
                {
                    if (String.Equals(pair.Value.Label, label, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }

            if (ActionFiles != null)
            {
                foreach (var pair in ActionFiles)
                {
                    foreach (var file in pair.Value.InternalFiles)
                    {
                        if (String.Equals(file.Key, label, StringComparison.OrdinalIgnoreCase))
                        {
                            return true;
                        }
                    }
                }
            }
            if (Variables.ContainsKey(label))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Visits the executable parts in a fixed order: main paths, the two background path sets,
        /// IR receive paths, macros, subroutines, sentences, action files and voice files. States,
        /// tables, symbols and variables are not passed to the visitor here.
        /// </summary>
        public void Accept(IQCodeModelVisitor visitor)
        {
            foreach (var path in this.Paths.Values)
            {
                path.Accept(visitor);
            }

            foreach (var path in Bg1Paths.Values)
            {
                path.Accept(visitor);
            }

            foreach (var path in Bg2Paths.Values)
            {
                path.Accept(visitor);
            }

            foreach (var path in IrReceivePaths.Values)
            {
                path.Accept(visitor);
            }

            foreach (var macro in Macros.Values)
            {
                macro.Accept(visitor);
            }

            foreach (var sub in Subroutines.Values)
            {
                sub.Accept(visitor);
            }

            foreach (var sentence in Sentences.Values)
            {
                sentence.Accept(visitor);
            }

            foreach (var file in ActionFiles)
            {
                file.Value.Accept(visitor);
            }

            foreach (var voice in VoiceFiles)
            {
                voice.Value.Accept(visitor);
            }
        }

    }

}
