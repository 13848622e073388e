/*
 * Assigns chip pins to keypad-matrix and direct-input roles from requested counts, then applies
 * per-pin I/O settings for the NY4A family or the others. Callers record requests and user
 * settings through the Request*, EnableMatrixGndScanline and Add*PinSettings methods before
 * DoAllocate runs. DoAllocate picks pins from the inherited pin list, matrix first and direct
 * inputs from what is left. PopulatePinSetting then pairs the chosen pins by position with the
 * user settings and falls back to family defaults. Every pick takes the first pin in list order
 * that IsUsed reports free and that fits the port rule in force.
 */
namespace Quaneno.QCode.Compiler.NY45.IOPinMappings
{
    using System.Collections.Generic;
    using System.Linq;
    using Quaneno.Core;
    using Quaneno.QCode;

    internal class NY45IoPinSetting : AbstractIoSetting
    {
        /// <summary>
        /// User settings kept in order: entry i applies to the i-th direct input pin (or the i-th
        /// output pin for the list below). Pins past the end of a list get family defaults.
        /// </summary>
        private List<PinIOSetting> inputSettings = new List<PinIOSetting>();
        private List<PinIOSetting> outputSettings = new List<PinIOSetting>();

        internal NY45IoPinSetting()
        {
        }

        #region public Methods
        public override void ReservePin(SpecialUsage usage, PinName pin = null)
        {
            base.ReservePin(usage, pin);
        }

        public void RequestDirectInputPins(int directInputPinCount)
        {
            // Only stores the count; no pin is picked until DoAllocate runs.
            this.RequestedDirectInputPinCount = directInputPinCount;
        }

        public void RequestMatrixPins(int matrixInputPinCount, int matrixOutputPinCount)
        {
            this.RequestedMatrixInputPinCount = matrixInputPinCount;
            this.RequestedMatrixOutputPinCount = matrixOutputPinCount;
        }

        public void EnableMatrixGndScanline()
        {
            // GND then serves as one of the matrix output lines and counts toward
            // RequestedMatrixOutputPinCount.
            this.MatrixUseGnd = true;
        }

        public int RequestedDirectInputPinCount { get; private set; }

        public int RequestedMatrixInputPinCount { get; private set; }

        public int RequestedMatrixOutputPinCount { get; private set; }

        public bool MatrixUseGnd { get; private set; }

        public void AddInputPinSettings(IEnumerable<PinIOSetting> settings)
        {
            this.inputSettings.AddRange(settings);
        }

        public void AddOutputPinSettings(IEnumerable<PinIOSetting> settings)
        {
            this.outputSettings.AddRange(settings);
        }

        public IEnumerable<PinIOSetting> UserInputPinSettings
        {
            // Hands out the live list, so the Mode changes made in PopulatePinSetting show through
            // here.
            get { return this.inputSettings; }
        }

        public IEnumerable<PinIOSetting> UserOutputPinSettings
        {
            get { return this.outputSettings; }
        }

        #endregion 

        protected override void DoAllocate()
        {
            if(this.MatrixUseGnd)
            {
                this.AddMatrixOutputPins(new PinName[] { PinName.GND });   
            }

            // GND takes one of the requested output slots: asking for 3 outputs with GND on gives
            // 2 real pins plus GND. With 0 requested the count drops to -1, the output loops below
            // do not run, and GND stays added.
            int matrixOutputCount = this.RequestedMatrixOutputPinCount;
            if (this.MatrixUseGnd)
                matrixOutputCount--;

            // The check uses the raw output count, so 1 output plus GND still builds a matrix with
            // no real output pin. The strategy is chosen by pin count: 4 pins take any free pin, 8
            // pins split P0 and P1, and any other count uses the rule in AllocateMatrixType3.
            if(this.RequestedMatrixInputPinCount > 0 && this.RequestedMatrixOutputPinCount > 0)
            {
                switch(this.Pins.Count())
                {
                    case 4:
                        this.AllocateMatrixType1(this.RequestedMatrixInputPinCount, matrixOutputCount);
                        break;

                    case 8:
                        this.AllocateMatrixType2(this.RequestedMatrixInputPinCount, matrixOutputCount);
                        break;

                    default:
                        this.AllocateMatrixType3(this.RequestedMatrixInputPinCount, matrixOutputCount);
                        break;
                }
            }

            // Direct inputs run after the matrix, so they only get leftover pins. When none is
            // free the loop stops early and fewer than RequestedDirectInputPinCount pins are
            // assigned.
            for(int i =0; i < this.RequestedDirectInputPinCount; i ++)
            {
                // Each pass searches again from the start of the list, so it only moves on if the
                // pin just added now counts as used.
                Pin inputPin = this.Pins.FirstOrDefault(o => !this.IsUsed(o.Name));
                if (inputPin == null)
                    break;

                inputPin.Mode = PinMode.Input;
                this.AddDirectInputPins(new PinName[]{ inputPin.Name });
            }
        }

        /// <summary>
        /// Takes the first free pins in list order from any port, inputs before outputs. Each loop
        /// is also capped at the pin count and ends early once no free pin is left.
        /// </summary>
        private void AllocateMatrixType1(int matrixInputCount, int matrixOutputCount)
        {
            for(int i = 0; i < this.RequestedMatrixInputPinCount && i < this.Pins.Count(); i ++)
            {
                Pin inputPin = this.Pins.FirstOrDefault(o => !this.IsUsed(o.Name));
                if (inputPin == null)
                    break;

                this.AddMatrixInputPins(new PinName[] { inputPin.Name });
            }

            for(int i = 0; i < matrixOutputCount && i < this.Pins.Count(); i ++)
            {
                Pin outputPin = null;
                outputPin = this.Pins.FirstOrDefault(o => !this.IsUsed(o.Name));
                if (outputPin == null)
                    break;

                this.AddMatrixOutputPins(new PinName[] { outputPin.Name });
            }
        }

        private void AllocateMatrixType2(int matrixInputCount, int matrixOutputCount)
        {
            for(int i = 0; i < this.RequestedMatrixInputPinCount && i < this.Pins.Count(); i ++)
            {
                // Inputs come only from P0 and outputs only from P1; if a port runs out, that side
                // gets fewer pins than asked.
                Pin inputPin = this.Pins.FirstOrDefault(o => !this.IsUsed(o.Name) && o.Port == MicronPort.P0);
                if (inputPin == null)
                    break;

                this.AddMatrixInputPins(new PinName[] { inputPin.Name });
            }

            for(int i = 0; i < matrixOutputCount && i < this.Pins.Count(); i ++)
            {
                Pin outputPin = null;
                outputPin = this.Pins.FirstOrDefault(o => !this.IsUsed(o.Name) && o.Port == MicronPort.P1);
                if (outputPin == null)
                    break;

                this.AddMatrixOutputPins(new PinName[] { outputPin.Name });
            }
        }

        private void AllocateMatrixType3(int matrixInputCount, int matrixOutputCount)
        {
            bool isP1Used = false;
            for (int i = 0; i < this.RequestedMatrixInputPinCount && i < this.Pins.Count(); i++)
            {
                Pin inputPin = this.Pins.FirstOrDefault(o => !this.IsUsed(o.Name) && (o.Port == MicronPort.P0 || o.Port == MicronPort.P1));
                if (inputPin == null)
                {
                    break;
                }

                this.AddMatrixInputPins(new PinName[] { inputPin.Name });
                if (inputPin.Port == MicronPort.P1)
                {
                    isP1Used = true;
                }
            }

            for (int i = 0; i < matrixOutputCount && i < this.Pins.Count(); i++)
            {
                Pin outputPin = null;

                // If an input landed on P1, outputs avoid both P0 and P1; otherwise they avoid
                // only P0 and may still use P1. For example, inputs that fill P0 and one P1 pin
                // push every output onto other ports.
                if (isP1Used)
                {
                    outputPin = this.Pins.FirstOrDefault(o => !this.IsUsed(o.Name) && o.Port != MicronPort.P0 && o.Port != MicronPort.P1);
                }
                else
                {
                    outputPin = this.Pins.FirstOrDefault(o => !this.IsUsed(o.Name) && o.Port != MicronPort.P0);
                }

                if (outputPin == null)
                    break;

                this.AddMatrixOutputPins(new PinName[] { outputPin.Name });
            }
        }

        protected override void PopulatePinSetting()
        {
            base.PopulatePinSetting();

            // Pairs direct input pins with inputSettings by index. With 3 pins and 2 settings,
            // pins 0 and 1 use the user settings and pin 2 gets the family default.
            for(int i = 0; i < this.DirectInputPins.Count(); i ++)
            {
                PinName pin = this.DirectInputPins.ElementAt(i).Name;
                if (i >= this.inputSettings.Count)
                {
                    this.SetPinSetting(
                        pin,
                        this.TargetBody.Family == ChipFamily.NY4A ? PinSettingsNY4.ForInputPin : PinSettingsNY5.ForInputPin);
                }
                else
                {
                    // Mode is forced on the caller's object, so the stored setting is changed too.
                    this.inputSettings[i].Mode = PinMode.Input;
                    this.SetPinSetting(pin, this.inputSettings[i]);
                    // Pull-high is applied separately only when the user set it explicitly, which
                    // the PullHighResist setter records.
                    if (this.inputSettings[i].PullHighResistSetted)
                    {
                        this.SetPullHighResistor(pin, this.inputSettings[i].PullHighResist);
                    }
                }
            }

            for(int i = 0; i < this.OutputPins.Count(); i ++)
            {
                PinName pin = this.OutputPins.ElementAt(i).Name;
                if (i >= this.outputSettings.Count)
                {
                    this.SetPinSetting(
                        pin, 
                        this.TargetBody.Family == ChipFamily.NY4A ? PinSettingsNY4.ForOutputPin : PinSettingsNY5.ForOutputPin);
                }
                else
                {
                    this.outputSettings[i].Mode = PinMode.Output;
                    // For NY4A, an output with no explicit mode is switched to OpenDrain, the same
                    // as the NY4 default output.
                    if (this.TargetBody.Family == ChipFamily.NY4A && !this.outputSettings[i].OutputModeSetted)
                    {
                        this.outputSettings[i].OutputMode = PinOutputMode.OpenDrain;
                    }
                    this.SetPinSetting(pin, this.outputSettings[i]);
                }
            }

            // For NY4A, a specified global pull-high runs last and overwrites every pin, including
            // values that came from individual settings.
            if (this.TargetBody.Family == ChipFamily.NY4A)
            {
                if (this.PullHighResistor != PullHighR.Unspecified)
                {
                    foreach (Pin pin in this.Pins)
                    {
                        pin.PullHighResist = this.PullHighResistor;
                    }
                }
            }
        }
    }
}
