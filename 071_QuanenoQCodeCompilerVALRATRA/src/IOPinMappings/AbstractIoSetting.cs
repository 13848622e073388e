using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.VALRATRA.IOPinMappings
{
    /// <summary>
    /// Holds one chip's pin allocation: direct inputs, key-matrix scan lines, outputs and reserved
    /// special pins, plus the IO setting applied to each pin and the statement node that set it.
    /// Call Allocate once; the pin lists are not cleared between calls.
    /// </summary>
    internal abstract class AbstractIoSetting : INY7IoInfo
    {
        public IMicronMaskRom TargetBody { get; set; }

        /// <summary>
        /// Pull-high resistor for the whole chip; each concrete setting supplies its own default.
        /// </summary>
        public abstract PullHighR PullHighResistor { get; set; }

        private List<Pin> pins = new List<Pin>();
        private List<PinName> directInputPins = new List<PinName>();
        private List<PinName> matrixInputPins = new List<PinName>();
        private List<PinName> matrixOutputPins = new List<PinName>();
        private List<PinName> outputPins = new List<PinName>();
        private Dictionary<SpecialUsage, PinName> specialPins = new Dictionary<SpecialUsage, PinName>();
        private Dictionary<NY7IoStatementType, IElement> stmtNodes = new Dictionary<NY7IoStatementType, IElement>();
        private Dictionary<PinName, PinIOSetting> pinSettings = new Dictionary<PinName, PinIOSetting>();

        /// <summary>
        /// A null pin is ignored. Reserving a second pin for the same usage replaces the first.
        /// </summary>
        public virtual void ReservePin(SpecialUsage usage, PinName pin = null)
        {
            if (pin != null)
                this.specialPins[usage] = pin;
        }

        public IEnumerable<Pin> Pins { get { return this.pins; } }

        public IEnumerable<Pin> DirectInputPins
        {
            get
            {
                if (this.pins.Count == 0)
                    throw new ArgumentException("not allocated yet");

                // Names with no matching physical pin are dropped.
                return directInputPins.Select(o => pins.FirstOrDefault(p => p.Name == o)).Where(o => o != null);
            }
        }

        public IEnumerable<Pin> OutputPins
        {
            get
            {
                if (this.pins.Count == 0)
                    throw new ArgumentException("not allocated yet");

                return outputPins.Select(o => pins.FirstOrDefault(p => p.Name == o)).Where(o => o != null);
            }
        }

        /// <summary>
        /// Yields every pairing of a scan output with a matrix input. For example, 2 outputs and 3
        /// inputs give 6 pairs.
        /// </summary>
        public IEnumerable<Tuple<PinName, PinName>> MatrixPins
        {
            get
            {
                foreach (var output in matrixOutputPins)
                    foreach (var input in matrixInputPins)
                        yield return new Tuple<PinName, PinName>(output, input);
            }
        }

        /// <summary>
        /// Matrix pairs come first, then each direct input as a pair whose second item is null.
        /// </summary>
        public IEnumerable<Tuple<PinName, PinName>> InputPins
        {
            get
            {
                var list = new List<Tuple<PinName, PinName>>(MatrixPins);
                foreach (var pin in DirectInputPins)
                    list.Add(new Tuple<PinName, PinName>(pin.Name, null));
                return list;
            }
        }

        public IEnumerable<Tuple<SpecialUsage, PinName>> ReservedPins
        {
            get
            {
                foreach (var any in specialPins)
                    yield return new Tuple<SpecialUsage, PinName>(any.Key, any.Value);
            }
        }

        public void SetStatementNode(NY7IoStatementType type, IElement node)
        {
            this.stmtNodes[type] = node;
        }

        /// <summary>
        /// Returns null when no node was set for this statement type.
        /// </summary>
        public IElement GetStatementNodes(NY7IoStatementType type)
        {
            IElement element;
            if (this.stmtNodes.TryGetValue(type, out element))
                return element;
            return null;
        }

        /// <summary>
        /// The order matters. Pins are copied from the chip first, then the subclass assigns inputs
        /// and scan lines. Every pin still unused then becomes an output, reserved pins take their
        /// usage, and finally the settings are applied.
        /// </summary>
        public void Allocate()
        {
            pins.AddRange(this.TargetBody.Pins.Select(o => new Pin(o.Port, o.Feet) { IsBidirect = o.Supports(MicronPinFunction.OUTPUT_NORMAL) }));
            // Pins named before the allocation (by the IO section) take their usage now.
            SetUsage(directInputPins, NY7SpecialUsage.DIRECT_INPUT);
            SetUsage(matrixInputPins, NY7SpecialUsage.MATRIX_INPUT);
            SetUsage(matrixOutputPins, NY7SpecialUsage.MATRIX_OUTPUT);

            DoAllocate();

            AddOutputPins(Pins.Where(o => !IsUsed(o.Name)).Select(o => o.Name).ToList());

            foreach (var pair in this.ReservedPins)
            {
                var pin = pins.FirstOrDefault(o => o.Name == pair.Item2);
                if (pin != null)
                    pin.Usage = pair.Item1;
            }

            PopulatePinSetting();
        }

        /// <summary>
        /// Matrix pins get the matrix settings and reserved pins the setting of their usage;
        /// subclasses add the input and output settings after this.
        /// </summary>
        protected virtual void PopulatePinSetting()
        {
            foreach (var pinName in this.matrixInputPins)
                SetPinSetting(pinName, PinSettings.ForMatrixInput);

            foreach (var pinName in this.matrixOutputPins)
            {
                // GND is a virtual scan line with no physical pin, so there is nothing to
                // configure for it.
                if (pinName != PinName.GND)
                    SetPinSetting(pinName, PinSettings.ForMatrixOutput);
            }

            foreach (var any in specialPins)
                SetPinSetting(any.Value, PinSettings.GetFor(any.Key));
        }

        /// <summary>
        /// The setting is recorded even when the name matches no physical pin, so SettingOf can
        /// still return it.
        /// </summary>
        protected void SetPinSetting(PinName name, PinIOSetting setting)
        {
            if (name == null)
                return;

            pinSettings[name] = setting;
            var pin = pins.FirstOrDefault(o => o.Name == name);
            if (pin != null)
            {
                pin.Mode = setting.Mode;
                pin.InputMode = setting.InputMode;
                pin.OutputMode = setting.OutputMode;
                pin.OutputInitState = setting.OutputInitState;
                pin.OutputBusyLow = setting.OutputBusy == PinOutputBusy.LOW;
                pin.HighTrigger = setting.TriggerType == PinTriggerType.RISING;

                // The pin's resistor is overwritten only when the setting explicitly chose one.
                if (setting.PullHighResistSetted)
                    pin.PullHighResist = setting.PullHighResist;
            }
        }

        /// <summary>
        /// Fills the fields the user left unset from the default setting. The user's own object is
        /// changed and returned.
        /// </summary>
        protected PinIOSetting mergePinSetting(PinIOSetting setting, PinIOSetting defaultSetting)
        {
            if (!setting.InputModeSetted)
                setting.InputMode = defaultSetting.InputMode;
            if (!setting.TriggerTypeSetted)
                setting.TriggerType = defaultSetting.TriggerType;
            if (!setting.OutputModeSetted)
                setting.OutputMode = defaultSetting.OutputMode;
            if (!setting.OutputInitStateSetted)
                setting.OutputInitState = defaultSetting.OutputInitState;
            if (!setting.OutputBusySetted)
                setting.OutputBusy = defaultSetting.OutputBusy;
            return setting;
        }

        public PinIOSetting SettingOf(PinName pin)
        {
            PinIOSetting setting;
            if (pinSettings.TryGetValue(pin, out setting))
                return setting;

            // Unknown pins get a fresh default setting rather than null.
            return new PinIOSetting();
        }

        protected bool IsUsed(PinName pin)
        {
            if (IsReserved(pin))
                return true;

            // Output pins are not checked here, because outputs are assigned from whatever
            // remains unused.
            return this.directInputPins.Contains(pin) || this.matrixInputPins.Contains(pin) || this.matrixOutputPins.Contains(pin);
        }

        protected bool IsReserved(PinName pin)
        {
            return this.specialPins.Values.Contains(pin);
        }

        protected void AddDirectInputPins(IEnumerable<PinName> names)
        {
            this.directInputPins.AddRange(names);
            SetUsage(names, NY7SpecialUsage.DIRECT_INPUT);
        }

        protected void AddDirectInputPins(params PinName[] names)
        {
            AddDirectInputPins((IEnumerable<PinName>)names);
        }

        protected void AddMatrixInputPins(IEnumerable<PinName> names)
        {
            this.matrixInputPins.AddRange(names);
            SetUsage(names, NY7SpecialUsage.MATRIX_INPUT);
        }

        protected void AddMatrixInputPins(params PinName[] names)
        {
            AddMatrixInputPins((IEnumerable<PinName>)names);
        }

        protected void AddMatrixOutputPins(IEnumerable<PinName> names)
        {
            this.matrixOutputPins.AddRange(names);
            SetUsage(names, NY7SpecialUsage.MATRIX_OUTPUT);
        }

        protected void AddMatrixOutputPins(params PinName[] names)
        {
            AddMatrixOutputPins((IEnumerable<PinName>)names);
        }

        protected void AddOutputPins(IEnumerable<PinName> names)
        {
            this.outputPins.AddRange(names);
            SetUsage(names, NY7SpecialUsage.DIRECT_OUTPUT);
        }

        /// <summary>
        /// Marks the pins of the chip that carry one of the names with the usage they were given.
        /// </summary>
        private void SetUsage(IEnumerable<PinName> names, SpecialUsage usage)
        {
            foreach (var pin in this.pins.Where(o => names.Contains(o.Name)))
                pin.Usage = usage;
        }

        protected abstract void DoAllocate();
    }
}
