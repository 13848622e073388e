/*
 * Defines the model pieces of the compiler: an abstract Step base that works out which kind of
 * path contains it, holders for a background specification of one or two names, pin output
 * variants that check a pin and report an output code, and one concrete step for QFID tag IDs.
 * Steps and pin outputs fetch every service they need from the IServiceProvider on each call
 * instead of keeping them. VdxPinOutput registers its signal with the VDX service in
 * CollectInformation, and its Validate later reads signals back from that service, so collection
 * is expected to run before validation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Syntax;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.IxbeZo.IOPinMappings;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model {
    /// <summary>
    /// Base for every step. It tracks the owning path through ParentPath and derives macro,
    /// subroutine, foreground and background facts from that path's runtime type. Subclasses must
    /// supply collectInformation and validate; code generation throws unless overridden.
    /// </summary>
    internal abstract class Step : IQCodeStep, IUsageRestrictedStep {
        public abstract void collectInformation(IServiceProvider provider);
        public abstract void validate(IServiceProvider serviceProvider);

        public bool InMacro {
            get { return (ParentPath is QCodeMacro); }
        }
        public bool InSubroutine {
            get { return (ParentPath is QCodeSubroutine); }
        }

        private ITextLocation location;
        public virtual ITextLocation Location {
            get { return location; }
            set { location = value; }
        }
        public virtual QCodeMacro Macro {
            get {
                return (ParentPath as QCodeMacro);
            }
        }

        private string name = "";
        public string Name {
            get { return name; }
            set { name = value; }
        }
        public IQCodePath ParentPath {
            get;
            set;
        }
        /// <summary>
        /// Steps of this type never need later resolution, so this is constant true.
        /// </summary>
        public bool Resolved {
            get { return true; }
        }
        
        private StepType type;
        public StepType Type {
            get { return type; }
            set { type = value; }
        }

        public virtual void Accept(IQCodeModelVisitor visitor) {
            visitor.VisitStep(this);
        }

        /// <summary>
        /// Default does nothing; only steps that count references override it.
        /// </summary>
        public virtual void calcRefCount(IServiceProvider provider) {

        }

        /// <summary>
        /// Reaching this base version means the concrete step has no code generation, and the
        /// exception surfaces that at compile time of the script.
        /// </summary>
        public virtual INyasmCode codegen(IServiceProvider provider) {
            throw new NotImplementedException("not implemented");
        }

        public virtual INyasmCode codegenForSentence(IServiceProvider provider) {
            throw new NotImplementedException("not implemented");
        }

        /// <summary>
        /// Picks the firmware context for the step. Background 1 is tested before background 2, so
        /// a subroutine flagged for both bg1 and bg2 yields BG1. Anything that is neither,
        /// including a step with no parent path, falls back to FG.
        /// </summary>
        protected INyasmExpression FBG {
            get {
                if (IsBg1) return FirmwareApi.BG1;
                if (IsBg2) return FirmwareApi.BG2;
                return FirmwareApi.FG;
            }
        }
        /// <summary>
        /// A subroutine can be called from several paths, so its UsedInBg1 flag decides. For other
        /// parents the path's type decides, and a null parent gives false.
        /// </summary>
        protected bool IsBg1 {
            get {
                if (ParentPath is QCodeSubroutine) return (ParentPath as QCodeSubroutine).UsedInBg1;
                return (ParentPath != null && ParentPath is QCodeBgPath1);
            }
        }
        /// <summary>
        /// Same rule as IsBg1, using the subroutine's UsedInBg2 flag or the QCodeBgPath2 type.
        /// </summary>
        protected bool IsBg2 {
            get {
                if (ParentPath is QCodeSubroutine) return (ParentPath as QCodeSubroutine).UsedInBg2;
                return (ParentPath != null && ParentPath is QCodeBgPath2);
            }
        }
        /// <summary>
        /// Same rule as IsBg1, using UsedInFg or the QCodePath type.
        /// </summary>
        protected bool IsFg {
            get {
                if (ParentPath is QCodeSubroutine) return (ParentPath as QCodeSubroutine).UsedInFg;
                return (ParentPath != null && ParentPath is QCodePath);
            }
        }

        /// <summary>
        /// Subclasses list the path types they may not appear in; the default empty array forbids
        /// nothing.
        /// </summary>
        protected virtual IEnumerable<PathType> ForbiddenInPaths { get { return new PathType[0]; } }
        /// <summary>
        /// Only QCodePath parents are checked; any other path returns false. The path type is
        /// parsed from the path's name. A type the selected body does not support is never reported
        /// as forbidden. Otherwise the answer is whether that type is in ForbiddenInPaths.
        /// </summary>
        public virtual bool IsForbiddenIn(IQCodePath path, IServiceProvider provider) {
            if (!(path is QCodePath)) return false;
            var o = provider.GetService<IOptionService>();
            var pt = PathTypeUtil.ParsePathType(path.Name);
            if (!PathTypeUtil.Supports(pt, o.Body.Id)) return false;
            return ForbiddenInPaths.Contains(pt);
        }
    }


    /// <summary>
    /// One name in a background spec. Name is lowercased for comparison, while ToString keeps the
    /// text as written, so "Bg_A" compares as "bg_a" but prints "Bg_A".
    /// </summary>
    internal class BgSpecItem {
        private readonly string _text;
        
        public BgSpecItem(
                Syntax.Location loc,
                string text) {
            Location = loc;
            Name = text.ToLower();
            _text = text;
        }

        public string Name { get; set; }
        public ITextLocation Location { get; set; }

        public override string ToString() {
            return _text;
        }
    }
    internal class BgSpecPair {
        public BgSpecPair(
                Syntax.Location loc,
                BgSpecItem bg1,
                BgSpecItem bg2) {
            Location = loc;
            Bg1 = bg1;
            // A missing second item is replaced by an empty item at the pair's location, so Bg2 is
            // non-null right after construction and ToString can read Bg2.Name without a null
            // check.
            Bg2 = bg2 ?? new BgSpecItem(loc, "");
        }
 
        public BgSpecItem Bg1 { get; set; }
        public BgSpecItem Bg2 { get; set; }

        public ITextLocation Location { get; set; }

        /// <summary>
        /// Exchanges the two items. On a pair built from a single name, this moves the empty
        /// placeholder into Bg1.
        /// </summary>
        public void Swap() {
            var t = Bg1;
            Bg1 = Bg2;
            Bg2 = t;
        }

        /// <summary>
        /// A pair with an empty second name prints as just the first, e.g. "a"; otherwise as "a,
        /// b".
        /// </summary>
        public override string ToString() {
            if (string.IsNullOrEmpty(Bg2.Name)) {
                return Bg1.ToString();
            }
            return string.Format("{0}, {1}", Bg1, Bg2);
        }
    }
    internal class BgSpec {
        public BgSpec(
                Syntax.Location loc,
                BgSpecPair pair) {
            Location = loc;
            Pair = pair;
        }
        
        public BgSpecPair Pair { get; set; }

        public string Bg1 {
            get { return Pair.Bg1.Name; }
        }
        public string Bg2 {
            // Pair.Bg2 has a public setter, so it can be null after construction; this guard
            // returns an empty string in that case.
            get { return (Pair.Bg2 != null) ? Pair.Bg2.Name : ""; }
        }

        public ITextLocation Bg1Location {
            get { return Pair.Bg1.Location; }
        }
        public ITextLocation Bg2Location {
            get { return Pair.Bg2.Location; }
        }
        
        public ITextLocation Location { get; set; }

        /// <summary>
        /// Prints in spec form, e.g. "&amp;[a, b]" or "&amp;[a]".
        /// </summary>
        public override string ToString() {
            return String.Format("&[{0}]", Pair);
        }
    }

    /// <summary>
    /// Base for one pin's output setting. Code is the value emitted for the pin, and the protected
    /// helpers add errors to the collector instead of throwing.
    /// </summary>
    internal abstract class PinOutputBase : IPinOutput {
        public abstract int Code { get; }

        public PinName Pin { get; private set; }
        protected ITextLocation Location { get; private set; }
        public PinOutputBase(PinName pin, ITextLocation location) {
            Pin = pin;
            Location = location;
        }
        
        public virtual void CollectInformation(IServiceProvider provider) {
        }
        public virtual void Validate(IErrorCollect ec, IServiceProvider provider) {
        }

        protected void validatePinExists(IErrorCollect ec, IServiceProvider provider) {
            // Looks the pin up by port and feet in the pin table of the selected body, read as
            // IMicronMaskRom. A pin absent from that table adds PinNotFound.
            var o = provider.GetService<IOptionService>().Body as IMicronMaskRom;
            var p = o.Pins.FirstOrDefault(z => (z.Port == Pin.Port) && (z.Feet == Pin.Feet));
            if (p == null) {
                ec.Add(Location, QCodeErrorId.PinNotFound, Pin.ToString());
            }
        }

        /// <summary>
        /// Checks how the I/O pin service has assigned this pin. A pin the service does not know is
        /// left for validatePinExists to report.
        /// </summary>
        protected void validatePinReserved(IErrorCollect ec, IServiceProvider provider) {
            var ios = provider.GetService<IIoPinService>();
            var p = ios.AsIoInfo().Pins.FirstOrDefault(o => o.Port == Pin.Port && o.Feet == Pin.Feet);
            if (p == null) {
                return;
            }
            var pm = p.Mode;
            // Modes in the first group can still be driven as outputs. The second group belongs to
            // other functions and adds CantControlOutput. Any mode in neither group passes without
            // error.
            switch (pm) {
                case PinMode.Unknown:
                case PinMode.LED:
                case PinMode.LcdDb:
                case PinMode.LcdDbInput:
                case PinMode.UART:
                case PinMode.UARTInput:
                case PinMode.DebugUART:
                    break;
                case PinMode.VDX:
                case PinMode.Selected:
                case PinMode.Input:
                case PinMode.DirectOutput:
                case PinMode.DirectUART:
                case PinMode.ExternalDevice:
                    ec.Add(Location, QCodeErrorId.CantControlOutput, Pin.ToString());
                    break;
            }
        }
    }
    internal class LowHighPinOutput : PinOutputBase {
        int value;
        public LowHighPinOutput(
                int value,
                PinName pin, 
                ITextLocation location) : base(pin, location) {
            this.value = value;
        }

        public override void CollectInformation(IServiceProvider provider) {
        }
        public override void Validate(IErrorCollect ec, IServiceProvider provider) {
            base.Validate(ec, provider);
            validatePinExists(ec, provider);
            validatePinReserved(ec, provider);
        }

        /// <summary>
        /// Returns the level passed to the constructor unchanged.
        /// </summary>
        public override int Code {
            get { return value; }
        }
    }
    internal class VdxPinOutput : PinOutputBase {
        private string signalName;
        public VdxPinOutput(
                string signalName,
                PinName pin,
                ITextLocation location)
            : base(pin, location) {
            this.signalName = signalName;
        }

        /// <summary>
        /// The signal is registered only when the pin is a direct-output pin with that name;
        /// otherwise nothing is recorded and Validate reports the pin.
        /// </summary>
        public override void CollectInformation(IServiceProvider provider) {
            base.CollectInformation(provider);
            // setup pin signal
            var ios = provider.GetService<IIoPinService>();
            var vdx = provider.GetService<IVdxService>();
            var p = ios.AsIoInfo().Pins.Where(o => PinUtil.IsDirectOutput(o) && o.Name == Pin).Any();
            if (p) {
                vdx.SetPinSignal(Pin, signalName, Location);
            }
        }
        /// <summary>
        /// Checks run in order: the pin exists, its mode allows output, its usage is DIRECT_OUTPUT,
        /// the signal is assigned to the pin, and every direct-out action file knows the signal. An
        /// unknown pin or a wrong usage stops further checks.
        /// </summary>
        public override void Validate(IErrorCollect ec, IServiceProvider provider) {
            base.Validate(ec, provider);
            validatePinExists(ec, provider);
            validatePinReserved(ec, provider);

            // check the pin is output pin
            var ios = provider.GetService<IIoPinService>();
            var vdx = provider.GetService<IVdxService>();
            var p = ios.AsIoInfo().Pins.Where(o => o.Name == Pin).FirstOrDefault();
            if (p == null) {
                return;
            }
            if ((p as IOPinMappings.Pin).Usage != IxbeZoSpecialUsage.DIRECT_OUTPUT) {
                ec.Add(Location, QCodeErrorId.DirectOutputPinIsRequired, Pin.ToString());
                return;
            }
            // check the signal is assigned to the DIRECT_OUTPUT pin
            var signals = vdx.SignalsOnPin(Pin);
            // Signal names are compared case-insensitively against the first element of each tuple
            // the VDX service returns for the pin.
            if (!signals.Where(o => String.Compare(o.Item1, signalName, true) == 0).Any()) {
                ec.Add(Location, QCodeErrorId.ForbiddenSignalOnDirectOutputPin, signalName);
            }
            // check the signal has the label in action files played in direct out mode
            var afs = provider.GetService<IActionFileService>();
            var ln = signalName;
            // Only action files whose user play mode includes DIRECT_OUT must know the signal.
            var acs = afs.ActionFiles.Where(
                o => o.Item2.UserPlayMode.HasFlag(QCodeActionFile.ActionPlayMode.DIRECT_OUT));
            foreach (var ac in acs) {
                // A label or a name matching the signal case-insensitively counts. Each file with
                // no match adds its own error naming the file, so three such files give three
                // errors.
                if (!(ac.Item2.Labels.Where(o => String.Compare(o.Label, ln, true) == 0
                    || String.Compare(o.Name, ln, true) == 0)).Any()) {
                    ec.Add(Location, QCodeErrorId.SignalLabelNotFoundInActionFile, ln, ac.Item1);
                }
            }
        }

        public override int Code {
            get { return 3; } // always 3
        }
    }
    /// <summary>
    /// Output state that cannot be compiled for a chip pin. Validate always adds
    /// UnknownOutputStateIsNotSupported, after any PinNotFound, and Code is -1.
    /// </summary>
    internal class UnknownPinOutput : PinOutputBase {
        QCodeOutputStateValueType type;
        public UnknownPinOutput(
                QCodeOutputStateValueType type,
                PinName pin,
                ITextLocation location)
            : base(pin, location) {
            this.type = type;
        }

        public override void CollectInformation(IServiceProvider provider) {
            base.CollectInformation(provider);
        }
        public override void Validate(IErrorCollect ec, IServiceProvider provider) {
            base.Validate(ec, provider);
            validatePinExists(ec, provider);
            ec.Add(Location, QCodeErrorId.UnknownOutputStateIsNotSupported, type.QcText());
        }

        public override int Code {
            get { return -1; }
        }
    }

    /// <summary>
    /// Level output on an I/O expander pin. The expander is chosen from the pin's port, and the pin
    /// must appear in that expander's mapping. The chip's pin mode checks are not applied here.
    /// </summary>
    internal class IoExpLowHighPinOutput : PinOutputBase {
        int value;
        public IoExpLowHighPinOutput(
                int value,
                PinName pin,
                ITextLocation location) : base(pin, location) {
            this.value = value;
        }

        public override void CollectInformation(IServiceProvider provider) {
        }
        public override void Validate(IErrorCollect ec, IServiceProvider provider) {
            base.Validate(ec, provider);
            var ioss = provider.GetService<IIoExpanderService>();
            var swid = IoExpanderHelper.GetExpanderSwId(Pin.Port);
            var mapping = ioss.GetPinMapping(swid);
            var p = mapping.Pins.FirstOrDefault(z => (z.Port == Pin.Port) && (z.Feet == Pin.Feet));
            if (p == null) {
                ec.Add(Location, QCodeErrorId.PinNotFound, Pin.ToString());
            }
        }

        public override int Code {
            get { return value; }
        }
    }
    internal class IoExpUnknownPinOutput : PinOutputBase {
        QCodeOutputStateValueType type;
        public IoExpUnknownPinOutput(
                QCodeOutputStateValueType type,
                PinName pin,
                ITextLocation location)
            : base(pin, location) {
            this.type = type;
        }

        public override void CollectInformation(IServiceProvider provider) {
            base.CollectInformation(provider);
        }
        public override void Validate(IErrorCollect ec, IServiceProvider provider) {
            base.Validate(ec, provider);
            var ioss = provider.GetService<IIoExpanderService>();
            var swid = IoExpanderHelper.GetExpanderSwId(Pin.Port);
            var mapping = ioss.GetPinMapping(swid);
            var p = mapping.Pins.FirstOrDefault(z => (z.Port == Pin.Port) && (z.Feet == Pin.Feet));
            if (p == null) {
                ec.Add(Location, QCodeErrorId.PinNotFound, Pin.ToString());
            }
            // Added whether or not the pin was found, so a missing pin produces two errors.
            ec.Add(Location, QCodeErrorId.UnknownOutputStateIsNotSupported, type.QcText());
        }

        public override int Code {
            get { return -1; }
        }
    }

    /// <summary>
    /// Step that emits a QFID tag ID command from its operands, kept in the order added.
    /// </summary>
    internal class StepQfidTagId : Step {
        private List<Operand> ops = new List<Operand>();

        public void Add(Operand op) {
            this.ops.Add(op);
        }

        /// <summary>
        /// Resolves each operand through the operand service before validation runs.
        /// </summary>
        public override void collectInformation(IServiceProvider provider) {
            var s = provider.GetService<IOperandService>();
            foreach (var o in ops) {
                s.FindOperand(o);
            }            
        }
        public override void validate(IServiceProvider serviceProvider) {
            var qfids = serviceProvider.GetService<IQfidService>();
            var ec = serviceProvider.GetService<IErrorCollect>();
            // The option error is reported, but validation continues, so operand errors still
            // appear alongside it.
            if(!qfids.Enable) {
                ec.Add(Location, QCodeErrorId.FunctionCantUseBecause, OptionId.OPTION_712_QFID.QcText());
            }
            var os = serviceProvider.GetService<IOperandService>();
            foreach(var o in ops) {
                os.ValidateOperand(serviceProvider, o);
            }
            // Every operand must be an int or word symbol of 16-bit width; any violations go to
            // the error collector.
            ParameterRules.Apply(ParameterRules.OfType(SymbolType.Int, SymbolType.Word).Bitwidth(16), ops)
                .PopulateTo(ec);
        }
        /// <summary>
        /// Each operand can expand to several parameters, and the whole list is reversed before
        /// building the command. With operands A and B giving one parameter each, the command
        /// receives (B, A).
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider) {
            List<INyasmExpression> paramsList = new List<INyasmExpression>();
            foreach (var o in ops) {
                paramsList.AddRange(OperandHelper.ToParameters(o, provider, false));
            }
            return new NyasmCommand("M_QCI_QFIDTagID", 
                Enumerable.Reverse(paramsList).ToArray());
        }
    }
}
