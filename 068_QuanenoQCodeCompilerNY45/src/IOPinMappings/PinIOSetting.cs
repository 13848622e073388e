/*
 * Carries one pin's I/O configuration. The OutputMode and PullHighResist setters record that a
 * value was given explicitly, and callers use this to tell user choices from defaults.
 */
namespace Quaneno.QCode.Compiler.NY45.IOPinMappings
{
    using Quaneno.Core;
    using Quaneno.QCode;

    internal class PinIOSetting
    {
        public PinIOSetting()
        {
            this.PullHighResistSetted = false;
            this.HighTrigger = false;
            this.OutputBusyLow = true;
            this.OutputModeSetted = false;
        }

        private PinOutputMode outputMode;
        /// <summary>
        /// This is the value reported while PullHighResistSetted stays false; SetFrom still copies
        /// it.
        /// </summary>
        private PullHighR pullHighResist = PullHighR.Resist100KWithOscillatorInput;

        public PinMode Mode { get; set; }

        public PinInputMode InputMode { get; set; }

        public PinOutputMode OutputMode
        {
            get { return this.outputMode; }
            set
            {
                this.outputMode = value;
                // Object initializers count too, so family defaults that assign OutputMode come
                // out marked as set.
                this.OutputModeSetted = true;
            }
        }

        public bool OutputModeSetted { get; private set; }

        public bool OutputBusyLow { get; set; }

        public bool HighTrigger { get; set; }

        public OutputInitial OutputInitState { get; set; } = OutputInitial.Low;

        public PullHighR PullHighResist
        {
            get { return this.pullHighResist; }
            set
            {
                this.pullHighResist = value;
                this.PullHighResistSetted = true;
            }
        }

        public bool PullHighResistSetted { get; private set; }
    }
}
