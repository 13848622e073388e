/*
 * Turns requested pin counts and stored user settings into concrete pin assignments through two
 * base-class hooks. Callers record requests with RequestDirectInputPins, RequestMatrixPins,
 * EnableMatrixGndScanline and AddInputPinSettings or AddOutputPinSettings. DoAllocate then assigns
 * matrix inputs, matrix outputs and direct inputs in that order. PopulatePinSetting pairs the
 * assigned pins with the stored settings by position. Requests only take effect if they are made
 * before these hooks run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.VALRATRA.IntelliSense.AutoComplete;

namespace Quaneno.QCode.Compiler.VALRATRA.IOPinMappings
{
    class NY7IoPinSetting : AbstractIoSetting
    {
        /// <summary>
        /// user-setting for input pins
        /// </summary>
        private List<PinIOSetting> inputSettings = new List<PinIOSetting>();

        /// <summary>
        /// user-setting for output pins
        /// </summary>
        private List<PinIOSetting> outputSettings = new List<PinIOSetting>();

        /// <summary>
        /// NY-7A/B/C does not need pullhigh-resist enable/disable.
        /// always enabled.
        /// </summary>
        public override PullHighR PullHighResistor { get; set; } = PullHighR.Enable;

        internal NY7IoPinSetting()
        {
        }

        public override void ReservePin(SpecialUsage usage, PinName pin = null)
        {
            base.ReservePin(usage, pin);
        }

        public void RequestDirectInputPins(int directInputPinCount)
        {
            this.RequestedDirectInputPinCount = directInputPinCount;
        }

        public void RequestMatrixPins(int matrixInputPinCount, int matrixOutputPinCount)
        {
            RequestedMatrixInputPinCount = matrixInputPinCount;
            RequestedMatrixOutputPinCount = matrixOutputPinCount;
        }

        public void EnableMatrixGndScanline()
        {
            MatrixUseGnd = true;
        }

        public int RequestedDirectInputPinCount { get; private set; }

        public int RequestedMatrixInputPinCount { get; private set; }

        public int RequestedMatrixOutputPinCount { get; private set; }

        public bool MatrixUseGnd { get; private set; }

        public void AddInputPinSettings(IEnumerable<PinIOSetting> settings)
        {
            inputSettings.AddRange(settings);
        }

        public void AddOutputPinSettings(IEnumerable<PinIOSetting> settings)
        {
            outputSettings.AddRange(settings);
        }

        public IEnumerable<PinIOSetting> UserInputPinSettings
        {
            get
            {
                return inputSettings;
            }
        }

        public IEnumerable<PinIOSetting> UserOutputPinSettings
        {
            get
            {
                return outputSettings;
            }
        }

        protected override void DoAllocate()
        {
            // GND goes in before any real pin so that it takes one of the requested output slots;
            // for example, 4 requested outputs with GND yield GND plus 3 scanned pins.
            if (MatrixUseGnd)
            {
                AddMatrixOutputPins(PinName.GND);
            }

            int matrixOutputAllocationCount = RequestedMatrixOutputPinCount;
            // With GND and zero requested outputs the count drops to -1, and the output loop
            // simply does not run.
            if (MatrixUseGnd)
                matrixOutputAllocationCount--;
            // Set when any matrix input lands on P01; it then bars P01 as well as P00 from the
            // matrix outputs.
            bool pickP2YellowWire = false;

            // Each pass takes the first pin in Pins order that IsUsed does not report and that
            // sits on P00 or P01. When none remains the loop stops early, so fewer inputs than
            // requested can be allocated without error.
            for (int i = 0; i < RequestedMatrixInputPinCount && i < Pins.Count(); i++)
            {
                Pin usableInput = Pins.FirstOrDefault(o => !IsUsed(o.Name) 
                    && (o.Port == MicronPort.P00 || o.Port == MicronPort.P01));
                if (usableInput == null)
                    break;
                usableInput.Mode = PinMode.Matrix;
                usableInput.InputMode = PinInputMode.Matrix;
                AddMatrixInputPins(usableInput.Name);

                if (usableInput.Port == MicronPort.P01)
                {
                    pickP2YellowWire = true;
                }
            }

            for (int i = 0; i < matrixOutputAllocationCount && i < Pins.Count(); i++)
            {
                Pin usableOutput = null;
                if (pickP2YellowWire)
                {
                    usableOutput = Pins.FirstOrDefault(o => !IsUsed(o.Name) 
                        && o.Port != MicronPort.P00
                        && o.Port != MicronPort.P01);
                }
                else
                {
                    usableOutput = Pins.FirstOrDefault(o => !IsUsed(o.Name) && o.Port != MicronPort.P00);
                }
                if (usableOutput == null)
                    break;
                usableOutput.Mode = PinMode.Matrix;
                usableOutput.OutputMode = PinOutputMode.MatrixScan;
                AddMatrixOutputPins(usableOutput.Name);
            }

            // Direct inputs come last and may use any port, so they only receive pins the matrix
            // left free.
            for (int i = 0; i < RequestedDirectInputPinCount; i++)
            {
                Pin usableInput = Pins.FirstOrDefault(o => !IsUsed(o.Name));
                if (usableInput == null)
                    break;
                usableInput.Mode = PinMode.Input;
                AddDirectInputPins(usableInput.Name);
            }
        }

        protected override void PopulatePinSetting()
        {
            base.PopulatePinSetting();
            // User settings pair with pins by position: with three direct inputs and one stored
            // setting, pin 0 gets that setting merged with the input default and pins 1 and 2 get
            // the plain default. Surplus settings are ignored.
            for (int i = 0; i <  DirectInputPins.Count(); i++)
            {
                if (i >= inputSettings.Count)
                    SetPinSetting(DirectInputPins.ElementAt(i).Name, PinSettings.ForInputPin);
                else
                {
                    // The stored user object is itself changed, so its Mode is forced to Input
                    // even if the user set something else.
                    inputSettings[i].Mode = PinMode.Input;
                    SetPinSetting(DirectInputPins.ElementAt(i).Name, mergePinSetting(inputSettings[i], PinSettings.ForInputPin));
                }
            }

            // Pins from OutputPins follow the same positional pairing against outputSettings, with
            // Mode forced to Output.
            for (int i = 0; i < OutputPins.Count(); i++)
            {
                if (i >= outputSettings.Count)
                    SetPinSetting(OutputPins.ElementAt(i).Name, PinSettings.ForOutputPin);
                else
                {
                    outputSettings[i].Mode = PinMode.Output;
                    SetPinSetting(OutputPins.ElementAt(i).Name, mergePinSetting(outputSettings[i], PinSettings.ForOutputPin));
                }
            }
        }
    }
}
