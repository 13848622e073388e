/*
 * Splits a chip's pins into direct inputs, key-matrix inputs and outputs, direct outputs and
 * reserved special functions, and turns that split into per-pin modes and settings. Allocate is
 * the entry point. It copies the pins of TargetBody, lets the subclass classify them in DoAllocate
 * through the protected Add and reserve methods, and makes the leftovers outputs. It then forces
 * modes on reserved pins and finally applies preset settings. TargetBody must be set before
 * Allocate, and the pin-listing properties throw until pins exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.IOPinMappings
{
    internal abstract class AbstractIoSetting : INY45IoInfo
    {
        public IMicronMaskRom TargetBody { get; set; }

        /// <summary>
        /// Created on the first per-pin call; until then the queries below report no pins, and this
        /// map is independent of the chip-wide value in phR.
        /// </summary>
        private Dictionary<PinName, PullHighR> phrMap;
        private PullHighR phR = PullHighR.NONE;
        public PullHighR PullHighResistor { get { return phR; } }

        public void SetPullHighResistor(PinName pin, PullHighR r)
        {
            if (phrMap == null)
                phrMap = new Dictionary<PinName, PullHighR>();

            // The indexer overwrites, so setting the same pin twice keeps the last value.
            phrMap[pin] = r;
        }

        public IEnumerable<PinName> PullHighResistorPins
        {
            get
            {
                return phrMap == null ? new PinName[] {} : phrMap.Keys;
            } 
        }

        public bool IsPullHighResistorSet(PinName pin)
        {
            if (phrMap == null)
                return false;

            return phrMap.ContainsKey(pin);
        }

        /// <summary>
        /// Precondition: IsPullHighResistorSet(pin) is true; otherwise the lookup fails with an
        /// exception.
        /// </summary>
        public PullHighR GetPullHighResistorFor(PinName pin)
        {
            return phrMap[pin];
        }

        public void SetPullHighResistor(PullHighR r)
        {
            this.phR = r;
        }

        private List<Pin> pins = new List<Pin>();
        private List<PinName> directInputPins = new List<PinName>();
        private List<PinName> matrixInputPins = new List<PinName>();
        private List<PinName> matrixOutputPins = new List<PinName>();
        private List<PinName> outputPins = new List<PinName>();
        /// <summary>
        /// One pin per usage: reserving a usage again replaces its pin, while one pin may still be
        /// listed under several usages.
        /// </summary>
        private Dictionary<SpecialUsage, PinName> specialPins = new Dictionary<SpecialUsage, PinName>();
        private Dictionary<NY45IoStatementType, IElement> stmtNodes = new Dictionary<NY45IoStatementType, IElement>();
        private Dictionary<PinName, PinIOSetting> pinSettings = new Dictionary<PinName, PinIOSetting>();

        protected AbstractIoSetting() { }

        /// <summary>
        /// A null name is ignored, so the usage keeps any earlier pin or stays unreserved.
        /// </summary>
        public virtual void ReservePin(SpecialUsage usage, PinName pinName)
        {
            if (pinName != null)
                this.specialPins[usage] = pinName;
        }

        public IEnumerable<Pin> Pins { get { return this.pins; } }

        public IEnumerable<Pin> DirectInputPins
        {
            get
            {
                if (this.pins.Count == 0)
                    throw new ArgumentException("not allocated yet");

                // Keeps the order in which names were added and drops names that match no chip
                // pin; a name added twice appears twice.
                return (from o in directInputPins select (pins.FirstOrDefault(p=>p.Name == o))).Where(o=>o != null);
            }
        }

        public IEnumerable<Pin> OutputPins
        {
            get
            {
                if (this.pins.Count == 0)
                    throw new ArgumentException("not allocated yet");

                return (from o in outputPins select (pins.FirstOrDefault(p => p.Name == o))).Where(o => o != null); ;
            }
        }

        public IEnumerable<Tuple<PinName, PinName>> MatrixPins
        {
            get
            {
                // Cross product with the output first, so 2 matrix outputs and 3 matrix inputs
                // give 6 pairs; unlike its neighbours this never checks allocation.
                foreach (var pinName in matrixOutputPins)
                    foreach (var p in matrixInputPins)
                        yield return new Tuple<PinName, PinName>(pinName, p);
            }
        }

        public IEnumerable<Tuple<PinName, PinName>> InputPins
        {
            get
            {
                // Because this getter is an iterator, the check runs when enumeration starts, not
                // when the property is read.
                if (this.pins.Count == 0)
                    throw new ArgumentException("not allocated yet");

                // Matrix pairs come first, then each direct input paired with null, the null
                // second item being what IsMatrixPin tests.
                var oo = new List<Tuple<PinName, PinName>>();
                oo.AddRange(MatrixPins);
                foreach (var pin in DirectInputPins)
                    oo.Add(new Tuple<PinName, PinName>(pin.Name, null));

                foreach (var p in oo)
                    yield return p;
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

        public void SetStatementNode(NY45IoStatementType type, IElement node)
        {
            this.stmtNodes[type] = node;
        }

        public IElement GetStatementNodes(NY45IoStatementType type)
        {
            IElement element = null;
            if (this.stmtNodes.TryGetValue(type, out element))
                return element;

            return null;
        }

        public void Allocate()
        {
            // IsBidirect is true when the chip pin supports normal output.
            pins.AddRange(this.TargetBody.Pins.Select(o => new Pin(o.Port, o.Feet) { IsBidirect = o.Supports(MicronPinFunction.OUTPUT_NORMAL) }));

            // Runs after the pin list is filled, so the usage and mode updates made by the Add
            // methods find their pins.
            DoAllocate();

            // Every pin not reserved and not already an input or matrix output becomes a direct
            // output.
            AddOutputPins(from o in Pins where !IsUsed(o.Name) select o.Name);

            // special pin's mode forcing
            foreach (var pair in this.ReservedPins)
            {
                var spec = pair.Item1;
                var pinName = pair.Item2;
                if (pinName != null)
                {
                    var pin = pins.FirstOrDefault(o => o.Name == pinName);
                    if (pin != null)
                    {
                        pin.Usage = spec;
                        // A reserved usage with no case here still gets its Usage but keeps its
                        // current mode.
                        if (spec == NY45SpecialUsage.RESET)
                            pin.Mode = PinMode.SPECIAL_RESET;
                        else if (spec == NY45SpecialUsage.IR_RX)
                            pin.Mode = PinMode.SPECIAL_RX;
                        else if (spec == NY45SpecialUsage.IR_TX)
                            pin.Mode = PinMode.SPECIAL_TX;
                        else if (spec == NY45SpecialUsage.SC_IR_DATA)
                            pin.Mode = PinMode.SPECIAL_CVBS;
                        else if (spec == NY45SpecialUsage.SC_SPI_CLOCK)
                            pin.Mode = PinMode.SPECIAL_SPI_CLK;
                        else if (spec == NY45SpecialUsage.SC_SPI_DATA)
                            pin.Mode = PinMode.SPECIAL_SPI_DAT;
                    }
                }
            }

            // Runs last, so any preset found for a reserved usage overwrites the modes forced
            // above.
            PopulatePinSetting();
        }

        protected virtual void PopulatePinSetting()
        {
            foreach (var pinName in this.matrixInputPins)
            {
                var pin = this.pins.FirstOrDefault(o => o.Name == pinName);
                // Chips of family NY4B016E take the NY4 presets; every other family takes the NY5
                // presets.
                if (pin != null)
                    Quaneno.QCode.Compiler.NY45.IOPinMappings.PinSettingHelper.SetFrom(pin, TargetBody.Family == ChipFamily.NY4B016E ? PinSettingsNY4.ForMatrixInput : PinSettingsNY5.ForMatrixInput);
            }

            foreach (var pinName in this.matrixOutputPins)
            {
                // GND entries in the matrix outputs get no matrix-output preset.
                if (pinName != PinName.GND)
                {
                    var pin = this.pins.FirstOrDefault(o => o.Name == pinName);
                    if (pin != null)
                        Quaneno.QCode.Compiler.NY45.IOPinMappings.PinSettingHelper.SetFrom(pin, TargetBody.Family == ChipFamily.NY4B016E ? PinSettingsNY4.ForMatrixOutput : PinSettingsNY5.ForMatrixOutput);
                }
            }

            foreach (var any in specialPins)
            {
                var setting = TargetBody.Family == ChipFamily.NY4B016E ? PinSettingsNY4.GetFor(any.Key) : PinSettingsNY5.GetFor(any.Key);
                // A usage with no preset yields null, and its pin keeps the mode forced in
                // Allocate.
                if (setting != null)
                    SetPinSetting(any.Value, setting);
            }
        }

        protected void SetPinSetting(PinName name, PinIOSetting setting)
        {
            if (name == null)
                return;

            // Stored even when no chip pin has this name, so SettingOf still returns it.
            pinSettings[name] = setting;
            var pin = pins.FirstOrDefault(o => o.Name == name);
            if (pin != null)
            {
                pin.Mode = setting.Mode;
                pin.InputMode = setting.InputMode;
                pin.OutputMode = setting.OutputMode;
                pin.OutputInitState = setting.OutputInitState;
                pin.OutputBusyLow = setting.OutputBusyLow;
                pin.HighTrigger = setting.HighTrigger;

                // The pull-high value is copied only when the setting flags it; otherwise the pin
                // keeps its current value.
                if (setting.PullHighResistSetted)
                    pin.PullHighResist = setting.PullHighResist;
            }
        }

        public PinIOSetting SettingOf(PinName pin)
        {
            if (pinSettings.ContainsKey(pin))
                return pinSettings[pin];

            // An unknown pin gets a fresh default setting, which is not stored.
            return new PinIOSetting();
        }

        protected void AddDirectInputPins(IEnumerable<PinName> pins)
        {
            this.directInputPins.AddRange(pins);
            // The argument named pins shadows the field here, so this.pins is the chip list and
            // pins.Contains tests the given names; unlike the other Add methods this also sets the
            // mode.
            this.pins.ForEach(o =>
            {
                if (pins.Contains(o.Name))
                {
                    o.Mode = PinMode.NORMAL_INPUT;
                    o.Usage = NY45SpecialUsage.DIRECT_INPUT;
                }
            });
        }

        protected void AddMatrixInputPins(IEnumerable<PinName> pins)
        {
            this.matrixInputPins.AddRange(pins);
            SetUsage(pins, NY45SpecialUsage.MATRIX_INPUT);
        }

        protected void AddMatrixOutputPins(IEnumerable<PinName> pins)
        {
            this.matrixOutputPins.AddRange(pins);
            SetUsage(pins, NY45SpecialUsage.MATRIX_OUTPUT);
        }

        protected void AddOutputPins(IEnumerable<PinName> pins)
        {
            this.outputPins.AddRange(pins);
            SetUsage(pins, NY45SpecialUsage.DIRECT_OUTPUT);
        }

        /// <summary>
        /// Marks the pins of the chip that carry one of the names with the usage they were given.
        /// </summary>
        private void SetUsage(IEnumerable<PinName> names, SpecialUsage usage)
        {
            foreach (var pin in this.pins.Where(o => names.Contains(o.Name)))
                pin.Usage = usage;
        }

        protected bool IsReserved(PinName pin)
        {
            return this.specialPins.Values.Contains(pin);
        }

        /// <summary>
        /// Direct outputs are not counted, so the leftover pass in Allocate tests only reservations
        /// and inputs.
        /// </summary>
        protected bool IsUsed(PinName pin)
        {
            if (IsReserved(pin))
                return true;

            return this.directInputPins.Any(o => o == pin) || this.matrixInputPins.Any(o => o == pin) || this.matrixOutputPins.Any(o => o == pin);
        }

        /// <summary>
        /// Subclasses classify pins here through the Add methods and ReservePin; the pin list is
        /// already filled from TargetBody.
        /// </summary>
        protected abstract void DoAllocate();
    }

    /// <summary>
    /// Extension helpers: single pins are tested by their modes, and InputPins pairs are tested by
    /// their items.
    /// </summary>
    internal static class PinUtil
    {
        public static bool IsDirectOutput(this Pin pin)
        {
            return pin.Mode == PinMode.NORMAL_OUTPUT;
        }

        public static bool IsMatrixInput(this Pin pin)
        {
            return pin.InputMode == PinInputMode.KEY_SCAN_INPUT;
        }

        public static bool IsMatrixOutput(this Pin pin)
        {
            return pin.OutputMode == PinOutputMode.KEY_SCAN_OUTPUT;
        }

        public static bool IsMatrixPin(this Tuple<PinName, PinName> pin)
        {
            // Direct inputs from InputPins carry null as their second item.
            return pin.Item2 != null;
        }

        public static bool IsGndScanline(this Tuple<PinName, PinName> pin)
        {
            // The first item of a matrix pair is the output scan line.
            return pin.Item1 == PinName.GND;
        }

        public static bool IsVddScanline(this Tuple<PinName, PinName> pin)
        {
            return pin.Item1 == PinName.VDD;
        }
    }
}
