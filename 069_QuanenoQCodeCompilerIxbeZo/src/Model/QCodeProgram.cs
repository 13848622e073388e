/*
 * Holds the whole parsed model of one QCode program: the compile option, chip profile, source
 * locations of sections, and a keyed collection for each kind of named element (paths,
 * input/output states, mark states, files, macros, subroutines, symbols, tables, labels,
 * variables). The parser fills these collections and calls SetSectionLocation for each section it
 * sees. findOperand rewrites a symbolic operand in place, first from the Symbols collection and
 * then from built-in port, register and keyword patterns, and validateOperand checks the result
 * against the mask ROM body and the register service. postParsing turns the voice-output option
 * into program config flags, validate checks program-wide rules and then asks each path,
 * subroutine and sentence to check itself, and Accept walks the code-bearing elements and then the
 * files with a visitor. CheckLabelExists searches every name space for a clash, and Reset empties
 * the model so the same instance can be filled again.
 */
using Quaneno.QCode.Compiler.IxbeZo.Chip;
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.Core;
using Quaneno.QCode.Compiler.IxbeZo.Model.States;
using Quaneno.QCode.Compiler.IxbeZo.IOPinMappings;
using System.Text.RegularExpressions;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.IxbeZo.Model
{
    /// <summary>
    /// QCode編譯程式
    /// </summary>
    class QCodeProgram : IQCodeProgram, IMessageProgram
    {
        #region Fields
        /// <summary>
        /// Indicates that compile with debug infomration or not.
        /// </summary>
        internal bool IsDebugMode = true;
        /// <summary>
        /// A mapping between SectionId to location.
        /// </summary>
        private Dictionary<SectionId, ITextLocation> sectionLocations = new Dictionary<SectionId, ITextLocation>();
        /// <summary>
        /// The complie option.
        /// </summary>
        private QCodeOption option = new QCodeOption();
        /// <summary>
        /// The chip profile instance.
        /// </summary>
        private ChipProfile profile;

        #region Asm Section
        public QCodeAsm QioCustom;
        #endregion

        #region Path Section
        /// <summary>
        /// Gets the path collection.
        /// </summary>
        public readonly QCodeElementCollection<QCodePath> Paths = new QCodeElementCollection<QCodePath>();
        /// <summary>
        /// Gets the bg1 path collection.
        /// </summary>
        public readonly QCodeElementCollection<QCodeBgPath1> Bg1Paths = new QCodeElementCollection<QCodeBgPath1>();
        /// <summary>
        /// Gets the bg2 path collection.
        /// </summary>
        public readonly QCodeElementCollection<QCodeBgPath2> Bg2Paths = new QCodeElementCollection<QCodeBgPath2>();
        /// <summary>
        /// Gets the input state collection.
        /// </summary>
        public readonly QCodeElementCollection<IQCodeInputState> InputStates = new QCodeElementCollection<IQCodeInputState>();
        /// <summary>
        /// Gets the expanster0 input state collection.
        /// </summary>
        public readonly QCodeElementCollection<IQCodeInputState> Exp0InputStates = new QCodeElementCollection<IQCodeInputState>();
        /// <summary>
        /// Gets the expanster1 input state collection.
        /// </summary>
        public readonly QCodeElementCollection<IQCodeInputState> Exp1InputStates = new QCodeElementCollection<IQCodeInputState>();
        /// <summary>
        /// Gets the expanster2 input state collection.
        /// </summary>
        public readonly QCodeElementCollection<IQCodeInputState> Exp2InputStates = new QCodeElementCollection<IQCodeInputState>();
        /// <summary>
        /// Gets the expanster3 input state collection.
        /// </summary>
        public readonly QCodeElementCollection<IQCodeInputState> Exp3InputStates = new QCodeElementCollection<IQCodeInputState>();
        /// <summary>
        /// Gets the output state collection.
        /// </summary>
        public readonly QCodeElementCollection<IQCodeOutputState> OutputStates = new QCodeElementCollection<IQCodeOutputState>();
        /// <summary>
        /// Gets the expanster0 output state collection.
        /// </summary>
        public readonly QCodeElementCollection<IQCodeOutputState> Exp0OutputStates = new QCodeElementCollection<IQCodeOutputState>();
        /// <summary>
        /// Gets the expanster1 output state collection.
        /// </summary>
        public readonly QCodeElementCollection<IQCodeOutputState> Exp1OutputStates = new QCodeElementCollection<IQCodeOutputState>();
        /// <summary>
        /// Gets the expanster2 output state collection.
        /// </summary>
        public readonly QCodeElementCollection<IQCodeOutputState> Exp2OutputStates = new QCodeElementCollection<IQCodeOutputState>();
        /// <summary>
        /// Gets the expander3 output state collection.
        /// </summary>
        public readonly QCodeElementCollection<IQCodeOutputState> Exp3OutputStates = new QCodeElementCollection<IQCodeOutputState>();
        /// <summary>
        /// Gets the IR receive path collection.
        /// </summary>
        public readonly QCodeElementCollection<IQCodeIrReceivePath> IrReceivePaths = new QCodeElementCollection<IQCodeIrReceivePath>();
        /// <summary>
        /// Gets the melody mark state collection.
        /// </summary>
        public readonly QCodeElementCollection<IQCodeMarkState> MelodyMarkStates = new QCodeElementCollection<IQCodeMarkState>();
        /// <summary>
        /// Gets the wave mark state collection.
        /// </summary>
        public readonly QCodeElementCollection<IQCodeMarkState> WaveMarkStates = new QCodeElementCollection<IQCodeMarkState>();
        /// <summary>
        /// Gets the voice file collection.
        /// </summary>
        public readonly QCodeElementCollection<IQCodeVoiceFile> VoiceFiles = new QCodeElementCollection<IQCodeVoiceFile>();
        /// <summary>
        /// Gets the action file collection.
        /// </summary>
        public IQCodeElementCollection<QCodeActionFile> ActionFiles { get; } = new QCodeElementCollection<QCodeActionFile>();
        /// <summary>
        /// Gets the action mark state collection.
        /// </summary>
        public readonly QCodeElementCollection<IQCodeMarkState> ActionMarkStates = new QCodeElementCollection<IQCodeMarkState>();
        /// <summary>
        /// Gets the pwm io mark state collection.
        /// </summary>
        public readonly QCodeElementCollection<IQCodeMarkState> PioMarkStates = new QCodeElementCollection<IQCodeMarkState>();

        /// <summary>
        /// Keyed by lower-case label like the other collections; CheckLabelExists counts its keys
        /// as taken names and Reset clears it.
        /// </summary>
        public readonly QCodeElementCollection<IQCodeQfidState> QfidStates = new QCodeElementCollection<IQCodeQfidState>();
        /// <summary>
        /// Gets the macro collection.
        /// </summary>
        public readonly QCodeElementCollection<QCodeMacro> Macros = new QCodeElementCollection<QCodeMacro>();
        /// <summary>
        /// Gets the note on state collection.
        /// </summary>
        public readonly QCodeElementCollection<QCodeMarkState> NoteOnStates = new QCodeElementCollection<QCodeMarkState>();
        /// <summary>
        /// Gets the sentence collection.
        /// </summary>
        public readonly QCodeElementCollection<QCodeSentence> Sentences = new QCodeElementCollection<QCodeSentence>();
        /// <summary>
        /// Gets the subroutine collection.
        /// </summary>
        public readonly QCodeElementCollection<QCodeSubroutine> Subroutines = new QCodeElementCollection<QCodeSubroutine>();
        /// <summary>
        /// Gets the symbol collection.
        /// </summary>
        public readonly QCodeElementCollection<QCodeSymbol> Symbols = new QCodeElementCollection<QCodeSymbol>();
        /// <summary>
        /// Gets the table collection.
        /// </summary>
        public readonly QCodeElementCollection<QCodeTable> Tables = new QCodeElementCollection<QCodeTable>();

        #endregion

        #region Pwm IO section
        /// <summary>
        /// Gets the pwm io section.
        /// </summary>
        public PwmIoModel PioSection = new PwmIoModel();
        #endregion

        #region Action IO section
        /// <summary>
        /// Gets the action io section.
        /// </summary>
        public ActionIoModel AioSection = new ActionIoModel();
        #endregion

        #region Qio Section
        /// <summary>
        /// Gets the qio section. Without a QIO section the hardware PWM ports run at 7.8 kHz, the
        /// rate ports F and H always use.
        /// </summary>
        public QioModel QioSection = newQioSection();

        /// <summary>
        /// Shared by the field initializer and Reset, so a fresh program and a reset program start
        /// with the same QIO defaults.
        /// </summary>
        private static QioModel newQioSection()
        {
            // Both the PB and PD hardware PWM frame rates start at ofFrame7800Hz; a parsed QIO
            // section may replace them.
            return new QioModel { HwPwmPBFrameRate = QCode.PWMFrameRate.ofFrame7800Hz, HwPwmPDFrameRate = QCode.PWMFrameRate.ofFrame7800Hz };
        }
        #endregion

        #region IoExpander section
        /// <summary>
        /// Replaced with a new instance by Reset rather than cleared.
        /// </summary>
        public IoExpanderModel IoExpanderSection = new IoExpanderModel();
        #endregion

        #region Custom Asm Section

        /// <summary>
        /// Gets the QCode asm collection.
        /// </summary>
        public readonly QCodeElementCollection<QCodeAsm> Asms = new QCodeElementCollection<QCodeAsm>();

        #endregion
        #endregion
        #region Constructors
        /// <summary>
        /// Every other location field gets Location.NO_LOCATION from its initializer; this
        /// auto-property has none, so the constructor sets it.
        /// </summary>
        public QCodeProgram()
        {
            // Without this, TouchkeyCountLocation would be null until the parser assigned it.
            this.TouchkeyCountLocation = Location.NO_LOCATION;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets the body.
        /// </summary>
        public IMaskRom Body { get { return this.option.Body; } }
        /// <summary>
        /// Gets the client name.
        /// </summary>
        public string Client { get { return this.option.Client; } }
        /// <summary>
        /// Set the location id to location mapping.
        /// </summary>
        /// <param name="id">The location id.</param>
        /// <param name="location">The location info.</param>
        public void SetSectionLocation(SectionId id, ITextLocation location)
        {
            // The indexer overwrites, so if the same section id is set twice the later location
            // wins.
            this.sectionLocations[id] = location;
        }
        /// <summary>
        /// Get location information by given section id.
        /// </summary>
        /// <param name="id">The location id.</param>
        /// <returns>Location info if exists,otherwise, returns <see cref="Location.NO_LOCATION"/>.</returns>
        public ITextLocation GetSectionLocation(SectionId id)
        {
            // The ContainsKey guard keeps a missing section from throwing KeyNotFoundException and
            // yields the NO_LOCATION sentinel instead, so errors about an absent section can still
            // be reported.
            if (this.sectionLocations.ContainsKey(id))
            {
                return this.sectionLocations[id];
            }
            return Location.NO_LOCATION;
        }
        /// <summary>
        /// Determine that the section defined or not.
        /// </summary>
        /// <param name="id">The section id.</param>
        /// <returns>true,defined,otherwise,not-defined.</returns>
        public bool SectionExists(SectionId id)
        {
            // A section counts as defined only once SetSectionLocation has been called for its id;
            // Reset drops every entry.
            return this.sectionLocations.ContainsKey(id);
        }
        /// <summary>
        /// Gets the compile option.
        /// </summary>
        public QCodeOption Option
        {
            get
            {
                return this.option;
            }
        }
        /// <summary>
        /// Gets the chip profile.
        /// </summary>
        public ChipProfile Profile
        {
            get { return this.profile; }
            // Only code in this assembly can set the profile; Reset sets it back to null.
            internal set { this.profile = value; }
        }
        /// <summary>
        /// Gets or sets the messages colelctor.
        /// </summary>
        public MessageCollector Messages { get; set; }
        /// <summary>
        /// Gets or sets the input pin count.
        /// </summary>
        public ITextLocation InputPinCountLocation
        {
            get { return this.inputPinCountLocation; }
            set { this.inputPinCountLocation = value; }
        }
        /// <summary>
        /// Gets or sets the output pin count.
        /// </summary>
        public ITextLocation OutputPinCountLocation
        {
            get { return this.outputPinCountLocation; }
            set { this.outputPinCountLocation = value; }
        }
        /// <summary>
        /// Gets or sets the input modes.
        /// </summary>
        public ITextLocation InputModesLocation
        {
            get { return this.inputModesLocation; }
            set { this.inputModesLocation = value; }
        }
        /// <summary>
        /// Gets or sets the output modes.
        /// </summary>
        public ITextLocation OutputModesLocation
        {
            get { return this.outputModesLocation; }
            set { this.outputModesLocation = value; }
        }
        /// <summary>
        /// Gets or sets the matrix pin count.
        /// </summary>
        public ITextLocation MatrixPinCountLocation
        {
            get { return this.matrixPinCountLocation; }
            set { this.matrixPinCountLocation = value; }
        }
        /// <summary>
        /// Gets the touchkey pin count.
        /// </summary>
        public ITextLocation TouchkeyCountLocation { get; set; }
        /// <summary>
        /// Gets the NY05Plus IO pin mapping.
        /// </summary>
        public IIxbeZoIoInfo IOPinMapping
        {
            get { return this.ioPinMapping; }
            // Setting replaces the object that Reset later calls Reset on, so it must not be null
            // when Reset runs.
            internal set { this.ioPinMapping = value; }
        }
        /// <summary>
        /// Gets the program variables.
        /// </summary>
        public IQCodeElementCollection<QCodeVariable> Variables { get; private set; } = new QCodeElementCollection<QCodeVariable>();
        /// <summary>
        /// Gets the label collection.
        /// </summary>
        public QCodeElementCollection<QCodeLabel> Labels
        {
            // Backed by the private labels field, which CheckLabelExists and Reset use directly.
            get { return this.labels; }
        }
        /// <summary>
        /// Determines that the qcode program can be code generation or not.
        /// </summary>
        public bool CanCodeGen
        {
            get
            {
                // Messages must be assigned before this is read. An empty collector, or one that
                // holds only warnings and infos, gives true; one Error message gives false.
                return !Messages.Any(msg => msg.Severity == MessageSeverity.Error);
            }
        }

        /// <summary>
        /// Counts top-level action files only; files held inside an action file are not included.
        /// </summary>
        public int ActionFileCount { get { return this.ActionFiles.Count; } }
        /// <summary>
        /// Optional; CheckLabelExists skips its entries while it is null.
        /// </summary>
        public IQCodeMdbFile MelodyDatabase { get;set;}
        public QCodeSpiFlashFile SpiFile { get; set; }
        #endregion
        #region Methods

        #region Operand analyze method

        /// <summary>
        /// Find the operand.
        /// </summary>
        /// <param name="op">The operand.</param>
        /// <returns>The operand.</returns>
        internal Operand findOperand(Operand op)
        {
            // Only SymbolName and BitSymbolName operands are resolved; numbers, ports and all
            // other types come back as the same instance, unchanged.
            if (op.Type != SymbolType.SymbolName && op.Type != SymbolType.BitSymbolName)
            {
                return op;
            }
            // P matches exactly "p" plus one letter a to f, R is "r" plus digits, XL is "x" plus
            // digits plus l or h, X is "x" plus digits, and PAM is "pam" or "pbm"; because name is
            // lower-cased first, the mixed-case classes only matter for safety.
            Regex P = new Regex(@"^[Pp][a-fA-F]$");
            Regex R = new Regex(@"^[Rr](?<Index>[0-9]+)$");
            Regex XL = new Regex(@"^[Xx](?<Index>[0-9]+)(?<LH>[LlHh])$");
            Regex X = new Regex(@"^[Xx](?<Index>[0-9]+)$");
            Regex PAM = new Regex(@"^[Pp][AaBb][Mm]$");
            // Lower-casing and trimming here makes symbol and keyword lookups case-insensitive, so
            // "  R3 " resolves like "r3".
            var name = op.RegisterValue.ToLower().Trim();
            // User symbols are tried before the built-in patterns, so a symbol whose name is "r1"
            // or "pa" takes the symbol's meaning rather than the register or port.
            if (op.Type == SymbolType.SymbolName && this.Symbols.ContainsKey(name))
            {
                var symbol = this.Symbols[name];
                // Only Number, Port, Register and RegisterX symbols are copied; a symbol of any
                // other type leaves the operand as a SymbolName, which validateOperand then
                // reports as InvalidOperand.
                switch (symbol.Type)
                {
                    case SymbolType.Number:
                        op.Type = SymbolType.Number;
                        op.NumberValue = symbol.NumberValue;
                        break;
                    case SymbolType.Port:
                        op.Type = SymbolType.Port;
                        op.PortValue = symbol.PortValue;
                        break;
                    case SymbolType.Register:
                        op.Type = SymbolType.Register;
                        // The register name is lower-cased so later comparisons on RegisterValue
                        // see one spelling.
                        op.RegisterValue = symbol.RegisterValue.ToLower();
                        break;
                    case SymbolType.RegisterX:
                        op.Type = SymbolType.RegisterX;
                        op.RegisterValue = symbol.RegisterValue.ToLower();
                        break;
                    default:
                        break;
                }
            }
            else if (op.Type == SymbolType.BitSymbolName && this.Symbols.ContainsKey(name))
            {
                var symbol = this.Symbols[name];
                switch (symbol.Type)
                {
                    case SymbolType.Number:
                        op.Type = SymbolType.Number;
                        // Picks one bit of the symbol's number: value 5 (binary 101) with bit 2
                        // gives 5 & 4 = 4, and the next line turns that into 1; with bit 1 it
                        // gives 0 and stays 0.
                        op.NumberValue = symbol.NumberValue & (1 << op.RegisterBitValue);
                        op.NumberValue = (op.NumberValue == 0 ? 0 : 1);
                        break;
                    case SymbolType.Port:
                        // A port symbol with a bit index becomes a single pin, for example the
                        // symbol's port with bit 3 gives PinName.Get(port, 3).
                        op.Type = SymbolType.Pin;
                        op.PinValue = PinName.Get(symbol.PortValue, op.RegisterBitValue);
                        break;
                    case SymbolType.Register:
                        // The register keeps its name and the bit index stays in RegisterBitValue;
                        // only the type changes to the bit form.
                        op.Type = SymbolType.RegisterBit;
                        op.RegisterValue = symbol.RegisterValue.ToLower();
                        break;
                    case SymbolType.RegisterX:
                        op.Type = SymbolType.RegisterXBit;
                        op.RegisterValue = symbol.RegisterValue.ToLower();
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // No symbol matched, so the raw name is tried against built-in port, register and
                // keyword spellings.
                switch (op.Type)
                {
                    case SymbolType.SymbolName:
                        // The P pattern only lets pa to pf through, and each of those six has a
                        // case below, so the port value is always set here.
                        if (P.IsMatch(name))
                        {
                            op.Type = SymbolType.Port;
                            switch (name)
                            {
                                case "pa":
                                    op.PortValue = MicronPort.PortA;
                                    break;
                                case "pb":
                                    op.PortValue = MicronPort.PortB;
                                    break;
                                case "pc":
                                    op.PortValue = MicronPort.PortC;
                                    break;
                                case "pd":
                                    op.PortValue = MicronPort.PortD;
                                    break;
                                case "pe":
                                    op.PortValue = MicronPort.PortE;
                                    break;
                                case "pf":
                                    op.PortValue = MicronPort.PortF;
                                    break;
                                default:
                                    break;
                            }
                        }
                        else if (R.IsMatch(name))
                        {
                            op.Type = SymbolType.Register;
                            // Parsing and reformatting the index drops leading zeros, so "r007"
                            // becomes "r7"; a digit run too large for int makes int.Parse throw
                            // OverflowException.
                            var number = int.Parse(R.Match(name).Groups["Index"].Value);
                            op.RegisterValue = string.Format("r{0}", number);
                        }
                        else if (XL.IsMatch(name))
                        {
                            // A byte half of an X register is typed as a plain Register, not
                            // RegisterX: "x03H" is lower-cased to "x03h" and stored as "x3h".
                            op.Type = SymbolType.Register;
                            var match = XL.Match(name);
                            var number = int.Parse(match.Groups["Index"].Value);
                            op.RegisterValue = string.Format("x{0}{1}", number, match.Groups["LH"].Value);
                        }
                        else if (X.IsMatch(name))
                        {
                            // A whole X register without the l/h suffix is typed RegisterX, for
                            // example "x02" becomes "x2".
                            op.Type = SymbolType.RegisterX;
                            var number = int.Parse(X.Match(name).Groups["Index"].Value);
                            op.RegisterValue = string.Format("x{0}", number);
                        }
                        else if (name == "mixctrl")
                        {
                            // mixctrl is the only name this method types as BuiltinRegister.
                            op.RegisterValue = "mixctrl";
                            op.Type = SymbolType.BuiltinRegister;
                        }
                        else if (name == "@voice" || name == "voice")
                        {
                            op.RegisterValue = "@voice";
                            op.Type = SymbolType.Builtin;
                        }
                        else if (name == "@voice0")
                        {
                            op.RegisterValue = "@voice0";
                            op.Type = SymbolType.Builtin;
                        }
                        else if (name == "@voice1")
                        {
                            op.RegisterValue = "@voice1";
                            op.Type = SymbolType.Builtin;
                        }
                        else if (name == "@voice2")
                        {
                            op.RegisterValue = "@voice2";
                            op.Type = SymbolType.Builtin;
                        }
                        else if (name == "@voice3")
                        {
                            op.RegisterValue = "@voice3";
                            op.Type = SymbolType.Builtin;
                        }
                        else if (name == "@pausev")
                        {
                            op.RegisterValue = "@pausev";
                            op.Type = SymbolType.Builtin;
                        }
                        else if (name == "@pausev0")
                        {
                            op.RegisterValue = "@pausev0";
                            op.Type = SymbolType.Builtin;
                        }
                        else if (name == "@pausev1")
                        {
                            op.RegisterValue = "@pausev1";
                            op.Type = SymbolType.Builtin;
                        }
                        else if (name == "@pausev2")
                        {
                            op.RegisterValue = "@pausev2";
                            op.Type = SymbolType.Builtin;
                        }
                        else if (name == "@pausev3")
                        {
                            op.RegisterValue = "@pausev3";
                            op.Type = SymbolType.Builtin;
                        }
                        else if (name == "@melody" || name == "melody")
                        {
                            op.RegisterValue = "@melody";
                            op.Type = SymbolType.Builtin;
                        }
                        else if (name == "@pausem")
                        {
                            op.RegisterValue = "@pausem";
                            op.Type = SymbolType.Builtin;
                        }
                        else if (name == "@tone" || name == "tone")
                        {
                            op.RegisterValue = "@tone";
                            op.Type = SymbolType.Builtin;
                        }
                        else if (name == "@pauset")
                        {
                            op.RegisterValue = "@pauset";
                            op.Type = SymbolType.Builtin;
                        }
                        else if (name == "@delay")
                        {
                            op.RegisterValue = "@delay";
                            op.Type = SymbolType.Builtin;
                        }
                        else if (name == "@vol")
                        {
                            op.RegisterValue = "@vol";
                            op.Type = SymbolType.Builtin;
                        }
                        else if (name == "checksum")
                        {
                            op.RegisterValue = "checksum";
                            op.Type = SymbolType.Builtin;
                        }
                        else if (name == "rfc")
                        {
                            op.RegisterValue = "rfc";
                            op.Type = SymbolType.Builtin;
                        }
                        // A name that matched nothing stays a SymbolName with its trimmed,
                        // lower-cased text, and validateOperand reports it as InvalidOperand.
                        break;
                    case SymbolType.BitSymbolName:
                        if (P.IsMatch(name))//P[a-f]
                        {
                            op.Type = SymbolType.Pin;
                            // The initial Undefined value is never kept, since the P pattern only
                            // admits the six names handled below.
                            MicronPort port = MicronPort.Undefined;
                            switch (name)
                            {
                                case "pa":
                                    port = MicronPort.PortA;
                                    break;
                                case "pb":
                                    port = MicronPort.PortB;
                                    break;
                                case "pc":
                                    port = MicronPort.PortC;
                                    break;
                                case "pd":
                                    port = MicronPort.PortD;
                                    break;
                                case "pe":
                                    port = MicronPort.PortE;
                                    break;
                                case "pf":
                                    port = MicronPort.PortF;
                                    break;
                                default:
                                    break;
                            }
                            // The bit index of the operand is used as the pin number within the
                            // port.
                            int pin = op.RegisterBitValue;
                            op.PinValue = PinName.Get(port, pin);
                        }
                        else if (R.IsMatch(name))//R[0-9]
                        {
                            // Same register normalisation as the plain form, but typed as a
                            // register bit; the bit index stays in RegisterBitValue.
                            op.Type = SymbolType.RegisterBit;
                            var number = int.Parse(R.Match(name).Groups["Index"].Value);
                            op.RegisterValue = string.Format("r{0}", number);
                        }
                        else if (XL.IsMatch(name))//X[0-9][LlHh]
                        {
                            // As in the plain form, a half register such as "x1l" is typed
                            // RegisterBit rather than RegisterXBit.
                            op.Type = SymbolType.RegisterBit;
                            var match = XL.Match(name);
                            var number = int.Parse(match.Groups["Index"].Value);
                            op.RegisterValue = string.Format("x{0}{1}", number,match.Groups["LH"].Value);
                        }
                        else if (X.IsMatch(name))//X[0-9]
                        {
                            // A whole X register with a bit index becomes RegisterXBit, for
                            // example "x04" is stored as "x4".
                            op.Type = SymbolType.RegisterXBit;
                            var number = int.Parse(X.Match(name).Groups["Index"].Value);
                            op.RegisterValue = string.Format("x{0}", number);
                        }
                        else if (PAM.IsMatch(name))
                        {
                            // pam and pbm become DebugPort; RegisterValue keeps the trimmed,
                            // lower-cased name and no other field is changed.
                            op.Type = SymbolType.DebugPort;
                        }
                        break;
                    default:
                        break;
                }
            }
            // The operand is changed in place, so the caller's object and the returned one are the
            // same instance.
            return op;
        }
        /// <summary>
        /// Validate the operand.
        /// </summary>
        /// <param name="provider">The service provider.</param>
        /// <param name="op">The operand.</param>
        internal void validateOperand(IServiceProvider provider, Operand op, ITextLocation location)
        {
            // Errors go to the collector from the service provider, not to the Messages property.
            var ec = provider.GetService<IErrorCollect>();
            // An operand still typed SymbolName or BitSymbolName after findOperand matched neither
            // a symbol nor a built-in spelling.
            if (op.Type == SymbolType.SymbolName)
            {
                ec.Add(location, QCodeErrorId.InvalidOperand, op.RegisterValue);
            }
            else if (op.Type == SymbolType.BitSymbolName)
            {
                ec.Add(location, QCodeErrorId.InvalidOperand, op.RegisterValue + "." + op.RegisterBitValue);
            }
            // A resolved port must be one that at least one pin of the mask ROM body belongs to; a
            // body that is not an IMicronMaskRom has no pin list, so every port is reported
            // against it.
            if (op.Type == SymbolType.Port)//After Symbol resolved.
            {
                if (option.Body is IMicronMaskRom)
                {
                    var body = option.Body as IMicronMaskRom;

                    if (!body.Pins.Any(pin => pin.Port == op.PortValue))
                    {
                        ec.Add(location, QCodeErrorId.ErrPortBodyInconsistent, op.PortValue.ToString());
                    }
                }
                else
                {
                    ec.Add(location, QCodeErrorId.ErrPortBodyInconsistent, op.PortValue.ToString());
                }
            }
            else if (op.Type == SymbolType.Pin)
            {
                if (option.Body is IMicronMaskRom)
                {
                    var body = option.Body as IMicronMaskRom;

                    // A pin must match both the port and the foot number of one body pin; as with
                    // ports, a non-Micron body reports every pin.
                    if (!body.Pins.Any(pin => pin.Port == op.PinValue.Port && pin.Feet == op.PinValue.Feet))
                    {
                        ec.Add(location, QCodeErrorId.PinBodyMismatched, op.PinValue.ToString());
                    }
                }
                else
                {
                    ec.Add(location, QCodeErrorId.PinBodyMismatched, op.PinValue.ToString());
                }
            }
            else if (op.Type == SymbolType.Register ||
                op.Type == SymbolType.RegisterBit ||
                op.Type == SymbolType.RegisterX ||
                op.Type == SymbolType.RegisterXBit)
            {
                // Register and register-bit operands are checked by the register service, which
                // receives the provider and the whole operand.
                provider.GetService<IRegisterService>().ValidateRegister(provider, op);
            }
            else if (op.Type == SymbolType.Builtin)
            {
                // @tone, @pauset and rfc are resolved by findOperand but always reported here
                // under the same error id.
                if (op.RegisterValue == "@tone" ||
                    op.RegisterValue == "@pauset" || op.RegisterValue == "rfc")
                {
                    ec.Add(location, QCodeErrorId.R169_Tone_pauset_rfc_Registers, op.RegisterValue);
                }
            }
            else if (op.Type == SymbolType.BuiltinRegister ||
                op.Type == SymbolType.DebugPort)
            {
                // Only a register value of tempo is reported; mixctrl and debug ports pass without
                // an error.
                if (op.RegisterValue == "tempo")
                {
                    ec.Add(location, QCodeErrorId.TempoNotSupported, op.RegisterValue);
                }
            }
        }
        #endregion
        /// <summary>
        /// Validate the program.
        /// </summary>
        /// <param name="ec">The error collector.</param>
        /// <param name="provider">The service provider.</param>
        public void validate(IErrorCollect ec, IServiceProvider provider)
        {
            // The option is validated first, with the same provider; its errors do not stop the
            // checks below.
            this.option.validate(provider);            
            // Up to 255 input states are accepted; the 256th makes the error, placed at the
            // ConstIn section's location or NO_LOCATION when that section was not recorded.
            if (this.InputStates.Count > 255)
            {
                ec.Add(this.GetSectionLocation(SectionId.ConstIn), QCodeErrorId.InputSection2Large);
            }
            // The lookup uses the lower-case key "poweron"; the error is placed at the PowerOn
            // section location, which is NO_LOCATION when the section was never seen.
            if (!this.Paths.ContainsKey("poweron"))
            {
                ec.Add(this.GetSectionLocation(SectionId.PowerOn), QCodeErrorId.PoweroffMustExists);                
            }
            // A path whose name is a built-in register name is reported at its own location and is
            // not validated further; every other path validates its own body.
            foreach (var path in this.Paths)
            {
                if (!BuiltinRegisterNameChecker.CheckIsRegister(path.Key))
                {
                    path.Value.validate(provider);
                }
                else
                {
                    ec.Add(this.Paths[path.Key].Location, QCodeErrorId.KeyWordError, path.Key);
                }
            }
            foreach (var path in this.Bg1Paths)
            {
                if (!BuiltinRegisterNameChecker.CheckIsRegister(path.Key))
                {
                    path.Value.validate(provider);
                }
                else
                {
                    ec.Add(this.Bg1Paths[path.Key].Location, QCodeErrorId.KeyWordError);
                }
            }
            foreach (var path in this.Bg2Paths)
            {
                if (!BuiltinRegisterNameChecker.CheckIsRegister(path.Key))
                {
                    path.Value.validate(provider);
                }
                else
                {
                    ec.Add(this.Bg2Paths[path.Key].Location, QCodeErrorId.KeyWordError);
                }
            }
            // Only values whose runtime type is QCodeActionMarkState are validated; other
            // IQCodeMarkState implementations in the collection are skipped by OfType.
            var actionStates = from o in this.ActionMarkStates
                               select o.Value;
            foreach (var path in actionStates.OfType<QCodeActionMarkState>())
            {
                path.validate(ec, provider);
            }
            // Each value is cast to QCodeIrReceivePath, so every entry must be of that type or the
            // cast throws InvalidCastException.
            foreach (var path in this.IrReceivePaths)
            {
                ((QCodeIrReceivePath)path.Value).validate(provider);
            }
            // Subroutines follow the same rule as paths: a name that is a built-in register name
            // is reported instead of validated.
            foreach (var path in this.Subroutines)
            {
                if (!BuiltinRegisterNameChecker.CheckIsRegister(path.Key))
                {
                    path.Value.validate(provider);
                }
                else
                {
                    ec.Add(this.Subroutines[path.Key].Location, QCodeErrorId.KeyWordError);
                }
            }
            // Sentences are checked the same way, after all paths and subroutines.
            foreach (var sentence in this.Sentences)
            {
                if (!BuiltinRegisterNameChecker.CheckIsRegister(sentence.Key))
                {
                    sentence.Value.validate(provider);
                }
                else
                {
                    ec.Add(this.Sentences[sentence.Key].Location, QCodeErrorId.KeyWordError);
                }
            }
        }
        /// <summary>
        /// Doing post parsing operations.
        /// </summary>
        /// <param name="provider">The service provider.</param>
        public void postParsing(IServiceProvider provider)
        {
            // Config flags are set on the program config service, which is taken from the
            // provider.
            var config = provider.GetService<IProgramConfigService>();
            #region Set audio configs
            // No sets no audio flag, DAC, PP and PWM each set their own flag, and Both sets the
            // PWM and DAC flags together.
            switch (this.option.VoiceOutput)
            {
                case VoiceOutput.No:
                    break;
                case VoiceOutput.DAC:
                    config.Set(ConfigId.AUDIO_DAC);
                    break;
                case VoiceOutput.PP:
                    config.Set(ConfigId.AUDIO_PP);
                    break;
                case VoiceOutput.PWM:
                    config.Set(ConfigId.AUDIO_PWM);
                    break;
                case VoiceOutput.Both:
                    config.Set(ConfigId.AUDIO_PWM);
                    config.Set(ConfigId.AUDIO_DAC);
                    break;
            }
            #endregion
            // The option's own post-parsing runs after the audio flags are set and receives this
            // program, so it can read the collections filled by the parser.
            this.option.postParsing(this);            
        }
        /// <summary>
        /// Determine the label name is already exists or not.
        /// </summary>
        /// <param name="label">The label name.</param>
        /// <returns>true,exists,otherwise,not exists.</returns>
        public bool CheckLabelExists(string text)
        {
            // Keyed collections are looked up with the lower-cased text; the section lists below
            // compare case-insensitively against the original spelling.
            var label = text.ToLower();
            // The first collection that holds the name ends the search with true, so the order of
            // the checks only affects speed, not the result.
            if (this.ActionMarkStates.ContainsKey(label))
            {
                return true;
            }
            if (this.ActionFiles.ContainsKey(label))
            {
                return true;
            }
            // Action IO config labels are held in a list, not a keyed collection, so they are
            // scanned one by one.
            if (this.AioSection.Configs.Any(c => string.Compare(label, c.Label, true) == 0))
            {
                return true;
            }
            if (this.Asms.ContainsKey(label))
            {
                return true;
            }
            if (this.Bg1Paths.ContainsKey(label))
            {
                return true;
            }
            if (this.Bg2Paths.ContainsKey(label))
            {
                return true;
            }
            if (this.InputStates.ContainsKey(label))
            {
                return true;
            }
            if (this.Exp0InputStates.ContainsKey(label))
            {
                return true;
            }
            if (this.Exp1InputStates.ContainsKey(label))
            {
                return true;
            }
            if (this.Exp2InputStates.ContainsKey(label))
            {
                return true;
            }
            if (this.Exp3InputStates.ContainsKey(label))
            {
                return true;
            }
            if (this.labels.ContainsKey(label))
            {
                return true;
            }
            if (this.Macros.ContainsKey(label))
            {
                return true;
            }
            if (this.MelodyMarkStates.ContainsKey(label))
            {
                return true;
            }
            if (this.NoteOnStates.ContainsKey(label))
            {
                return true;
            }
            if (this.OutputStates.ContainsKey(label))
            {
                return true;
            }
            if (this.Exp0OutputStates.ContainsKey(label))
            {
                return true;
            }
            if (this.Exp1OutputStates.ContainsKey(label))
            {
                return true;
            }
            if (this.Exp2OutputStates.ContainsKey(label))
            {
                return true;
            }
            if (this.Exp3OutputStates.ContainsKey(label))
            {
                return true;
            }
            if (this.QfidStates.ContainsKey(label))
            {
                return true;
            }
            //3.12.3.6 Conflicted with IoName,IoIrName,IoIrEncName,IoIrDecName,UartTxName,UartRxName,UartBaudName
            //,IicSdaName,IicSclName,SpiClkName,SpiCsbName,SpiDatName,SpiSdoName,SpiSdiName
            if (this.QioSection.Settings.Any(s => string.Compare(label, s.Name.Text, true) == 0))
            {
                return true;
            }
            if (this.Paths.ContainsKey(label))
            {
                return true;
            }
            if (this.PioMarkStates.ContainsKey(label))
            {
                return true;
            }
            // PWM IO item labels are scanned case-insensitively like the action IO configs.
            if (this.PioSection.Items.Any(i => string.Compare(label, i.Label, true) == 0))
            {
                return true;
            }
            if (this.Sentences.ContainsKey(label))
            {
                return true;
            }
            if (this.Subroutines.ContainsKey(label))
            {
                return true;
            }
            if (this.Symbols.ContainsKey(label))
            {
                return true;
            }
            if (this.Tables.ContainsKey(label))
            {
                return true;
            }
            if (this.VoiceFiles.ContainsKey(label))
            {
                return true;
            }
            if (this.WaveMarkStates.ContainsKey(label))
            {
                return true;
            }
            // The melody database is optional; when present, each entry's label is compared
            // ordinally without case.
            if (this.MelodyDatabase != null)
            {
                foreach (var item in this.MelodyDatabase.Entries)
                {
                    if (string.Equals(item.Value.Label, label, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }
            // Names of files held inside each action file are taken too, so a label may not reuse
            // one of them.
            if (this.ActionFiles != null)
            {
                foreach (var item in this.ActionFiles)
                {
                    foreach (var subitem in item.Value.InternalFiles)
                    {
                        if (string.Equals(subitem.Key, label, StringComparison.OrdinalIgnoreCase))
                        {
                            return true;
                        }
                    }
                }
            }

            // Program variables share the same name space as labels.
            if (this.Variables.ContainsKey(label))
            {
                return true;
            }

            // Only reached when no collection, section list, melody entry or inner action file
            // uses the name.
            return false;
        }

        /// <summary>
        /// Visits code-bearing elements first (paths, background paths, IR receive paths, macros,
        /// subroutines, sentences) and then action files and voice files, each group in its
        /// collection's enumeration order.
        /// </summary>
        public void Accept(IQCodeModelVisitor visitor)
        {
            foreach (var path in this.Paths.Values)
            {
                path.Accept(visitor);
            }
            foreach (var path in this.Bg1Paths.Values)
            {
                path.Accept(visitor);
            }
            foreach (var path in this.Bg2Paths.Values)
            {
                path.Accept(visitor);
            }
            foreach (var path in this.IrReceivePaths.Values)
            {
                path.Accept(visitor);
            }
            foreach (var path in this.Macros.Values)
            {
                path.Accept(visitor);
            }
            foreach (var path in this.Subroutines.Values)
            {
                path.Accept(visitor);
            }
            foreach (var path in this.Sentences.Values)
            {
                path.Accept(visitor);
            }
            foreach (var af in this.ActionFiles)
            {
                af.Value.Accept(visitor);
            }
            foreach (var item in this.VoiceFiles)//Why put this in the bottom of this method? Answer:The touchkey must parsing after the action file.
            {
                item.Value.Accept(visitor);
            }
        }

        /// <summary>
        /// Empties the model so the instance can be filled by a new parse: readonly collections are
        /// cleared in place, section models and the option are replaced with new instances, and the
        /// profile is set to null. Messages, Variables, MelodyDatabase, SpiFile, IsDebugMode and
        /// the pin-count and mode location fields are not touched here.
        /// </summary>
        internal void Reset()
        {
            this.sectionLocations = new Dictionary<SectionId, ITextLocation>();
            this.option = new QCodeOption();
            this.PioSection = new PwmIoModel();
            this.AioSection = new ActionIoModel();
            // Uses the same factory as the field initializer, so the PB and PD frame rates return
            // to ofFrame7800Hz.
            this.QioSection = newQioSection();
            this.IoExpanderSection = new IoExpanderModel();
            this.profile = null;
            this.Paths.Clear();
            this.Bg1Paths.Clear();
            this.Bg2Paths.Clear();
            this.InputStates.Clear();
            this.Exp0InputStates.Clear();
            this.Exp1InputStates.Clear();
            this.Exp2InputStates.Clear();
            this.Exp3InputStates.Clear();
            this.IrReceivePaths.Clear();
            this.MelodyMarkStates.Clear();
            this.WaveMarkStates.Clear();
            this.OutputStates.Clear();
            this.Exp0OutputStates.Clear();
            this.Exp1OutputStates.Clear();
            this.Exp2OutputStates.Clear();
            this.Exp3OutputStates.Clear();
            this.VoiceFiles.Clear();
            this.ActionMarkStates.Clear();
            this.PioMarkStates.Clear();
            this.QfidStates.Clear();
            this.Macros.Clear();
            this.NoteOnStates.Clear();
            this.Sentences.Clear();
            this.Subroutines.Clear();
            this.Symbols.Clear();
            this.Tables.Clear();
            this.Asms.Clear();
            this.labels.Clear();
            // The pin mapping object is reset in place rather than replaced, so code holding
            // IOPinMapping keeps a valid reference.
            this.ioPinMapping.Reset();
            this.ActionFiles.Clear();
            this.VoiceFiles.Clear();
        }
        #endregion

        #region Location Section

        /// <summary>
        /// Each location starts as NO_LOCATION, so reading one before the parser sets it gives the
        /// sentinel instead of null.
        /// </summary>
        private ITextLocation inputPinCountLocation = Location.NO_LOCATION;
        private ITextLocation outputPinCountLocation = Location.NO_LOCATION;
        private ITextLocation inputModesLocation = Location.NO_LOCATION;
        private ITextLocation outputModesLocation = Location.NO_LOCATION;
        private ITextLocation matrixPinCountLocation = Location.NO_LOCATION;
        #endregion

        #region Ixbezo IO Settings
        /// <summary>
        /// Starts as a new IxbeZoIoSetting; the IOPinMapping setter may replace it.
        /// </summary>
        private IIxbeZoIoInfo ioPinMapping = new IxbeZoIoSetting();

        #endregion

        #region Label Collector
        /// <summary>
        /// Exposed through Labels and read directly by CheckLabelExists and Reset.
        /// </summary>
        private QCodeElementCollection<QCodeLabel> labels = new QCodeElementCollection<QCodeLabel>();
        #endregion
    }
}
