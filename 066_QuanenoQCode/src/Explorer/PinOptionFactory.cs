/*
 * Builds the option objects for a pin. Most are a generic value option that holds an enum value
 * and a small delegate, which writes the value into a Pin when Apply is called; connect and
 * direction use separate classes. Value options compare by option id and value only, and print as
 * their display name, a colon and the value's text.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Explorer
{
    /// <summary>
    /// Creates the pin options the explorer shows; each one writes its value into the I/O
    /// section's pin settings.
    /// </summary>
    internal class PinOptionFactory : IPinOptionFactory
    {
        public QCodePinOption CreateConnect(PinConnectType mode)
        {
            return new PinConnectOption(mode);
        }

        public QCodePinOption CreateInputMode(PinInputMode mode)
        {
            // Each lambda captures nothing; it receives the pin and the value only when Apply
            // runs.
            return new PinValueOption<PinInputMode>(PinOptionId.INPUT_MODE, "input mode", mode, (pin, v) => pin.InputMode = v);
        }

        public QCodePinOption CreateOutputBusy(PinOutputBusy busy)
        {
            // The enum becomes a flag: LOW sets OutputBusyLow to true, and every other value sets
            // it to false.
            return new PinValueOption<PinOutputBusy>(PinOptionId.OUTPUT_BUSY, "output busy", busy, (pin, v) => pin.OutputBusyLow = v == PinOutputBusy.LOW);
        }

        /// <summary>
        /// The pin settings keep no output current, so this option writes nothing.
        /// </summary>
        public QCodePinOption CreateOutputCurrent(MicronPinOutputType current)
        {
            return new PinValueOption<MicronPinOutputType>(PinOptionId.OUTPUT_CURRENT, "output current", current, (pin, v) => { });
        }

        public QCodePinOption CreateOutputInitial(OutputInitial init)
        {
            return new PinValueOption<OutputInitial>(PinOptionId.OUTPUT_INITIAL, "output initial", init, (pin, v) => pin.OutputInitState = v);
        }

        public QCodePinOption CreatePinDirection(PinMode mode)
        {
            return new PinDirectionOption(mode);
        }

        public QCodePinOption CreatePinMode(PinMode mode)
        {
            return new PinValueOption<PinMode>(PinOptionId.MODE, "mode", mode, (pin, v) => pin.Mode = v);
        }

        public QCodePinOption CreatePullHighResistor(PullHighR r)
        {
            return new PinValueOption<PullHighR>(PinOptionId.INPUT_RESISTOR, "pull high resistor", r, (pin, v) => pin.PullHighResist = v);
        }

        public QCodePinOption CreateTriggerMode(PinTriggerType mode)
        {
            // HIGH_TRIGGER sets HighTrigger to true; any other trigger type sets it to false.
            return new PinValueOption<PinTriggerType>(PinOptionId.INPUT_TRIGGER, "trigger", mode, (pin, v) => pin.HighTrigger = v == PinTriggerType.HIGH_TRIGGER);
        }
    }

    /// <summary>
    /// A pin option holding one enum value; two are equal when they set the same option to the
    /// same value.
    /// </summary>
    internal class PinValueOption<T> : QCodePinOption where T : struct
    {
        private readonly PinOptionId id;
        private readonly string name;
        private readonly T value;
        /// <summary>
        /// Used only in Apply; it is left out of Equals and GetHashCode.
        /// </summary>
        private readonly Action<Pin, T> apply;

        public PinValueOption(PinOptionId id, string name, T value, Action<Pin, T> apply)
        {
            this.id = id;
            this.name = name;
            this.value = value;
            this.apply = apply;
        }

        public override PinOptionId OptionId { get { return this.id; } }

        public override string ValueText
        {
            get { return this.value.QcText(); }
        }

        public override bool Equals(object obj)
        {
            var other = obj as PinValueOption<T>;
            // The name and the delegate are not compared, and the as cast means options with
            // different T are never equal.
            return other != null && other.id == this.id && other.value.Equals(this.value);
        }

        public override int GetHashCode()
        {
            // Uses only id and value, so equal options hash alike; for example, an id of 2 and a
            // value hash of 3 give 58 ^ 21 = 47.
            return (((int)this.id) * 29) ^ (this.value.GetHashCode() * 7);
        }

        internal override void Apply(Pin pin)
        {
            this.apply(pin, this.value);
        }

        internal override string ToQcText()
        {
            // For example, a PinMode option prints as "mode: " followed by the value's text.
            return this.name + ": " + this.ValueText;
        }
    }
}
