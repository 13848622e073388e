/*
 * Writes the configuration block file that the assembler later reads, deriving it from the
 * conversion model. Execute gets the mask ROM body for the model's IC and passes it to getCbData.
 * getCbData sets voltage, clock and fixed IR and PWM options on that body, then pin options in
 * three passes: every pin as unused, then the LED output pins, then the detect pin. The body is
 * converted with ConfigBlockConverter and written by writeCbData to a fixed name in the working
 * directory. InvokeNYASM builds the same path for its ConfigBlockFileName, so the two names must
 * stay equal.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Quaneno.Configure;
using Quaneno.Configure.Core;
using Quaneno.QFan.Converter.Services;
using Quaneno.Core;
using System.Linq;

namespace Quaneno.QFan.Converter.IxbeZo.ConvertSteps
{
    class CbFileGenerator : IConvertStep
    {
        #region IConvertStep 成员

        /// <summary>
        /// Relative weight of this step; IxbeZoConverter turns it into a share of the overall
        /// progress bar.
        /// </summary>
        public int ProgressFactor
        {
            get
            {
                return 2;
            }
        }

        public bool Execute(IServiceProvider provider, IProgressHandler progress, ConvertResult result)
        {
            IFileService fileService = ServiceProviderHelper.GetService<IFileService>(provider);
            QFanModel model = ServiceProviderHelper.GetService<IConvertConfig>(provider).Model;

            progress.ProgressChange(0);

            // The `as` cast yields null if the body for model.IcBody is not an IxbeZoMaskRom, and
            // getCbData then fails on its first assignment.
            IxbeZoMaskRom body = MaskRomManager.GetBody(model.IcBody) as IxbeZoMaskRom;
            Quaneno.Core.ConfigBlockConvertResult cbData = getCbData(body, model);
            // Same name as cbFileName in InvokeNYASM; renaming one side breaks the assembler step.
            string sourceFileName = Path.Combine(fileService.WorkingDirectory, "NY5+_Q_Fan_kernal.cb");
            writeCbData(sourceFileName, cbData, body);

            progress.ProgressChange(100);
            return true;
        }

        private Quaneno.Core.ConfigBlockConvertResult getCbData(IxbeZoMaskRom body, QFanModel model)
        {
            // Only V30 and V45 are mapped; any other VDD value leaves the body's existing voltage
            // setting unchanged.
            switch (model.VDD)
            {
                case VDDType.V30:
                    body.VddVoltage = VddVoltage._3_0VCon; break;
                case VDDType.V45:
                    body.VddVoltage = VddVoltage._4_5VCon; break;
                default: break;
            }
            body.PwmCurrent = PwmCurrent.C_9_8mA;
            body.IrCarry = IrCarry._38_0KHz;
            body.IrFrequency = IrFreq.F_13_248MHz;
            // OSC 1 gives 1 MHz and 2 gives 2 MHz; any other value keeps the body's current clock.
            // InvokeNYASM also passes the raw OSC to the assembler as a symbol.
            switch (model.OSC)
            {
                case 1: body.SystemClock = SystemClock._1_000MHz; break;
                case 2: body.SystemClock = SystemClock._2_000MHz; break;
                default: break;
            }

            // Every pin is first reset so that no option set on the shared body object earlier
            // carries over; the later passes override only the pins the model uses.
            foreach (MicronPin pin in body.Pins)
            {
                this.setAsUnusedPin(pin as IxbeZoMicronPin);
            }
            IEnumerable<PinId> outputPins;
            if (model.ColorScheme == ColorScheme.IXBEZO_MONO)
            {
                outputPins = (model.PinMapping as MonoPinMapping).Pins;
            }
            else
            {
                // A color model flattens each LED into its R, G and B pins, so two LEDs give six
                // output pins in R, G, B order.
                outputPins = (model.PinMapping as ColorLedPinMapping).Pins.SelectMany(ledPin => new PinId[] { ledPin.R, ledPin.G, ledPin.B });
            }
            foreach (PinId pin in outputPins)
            {
                System.Tuple<MicronPort, int> convertedPin = convertFrom(pin);
                // Pins with no matching port and feet on this body are skipped silently rather
                // than raising an error.
                IxbeZoMicronPin bodyPin = body.Pins.FirstOrDefault((p) => p.Port == convertedPin.Item1 && p.Feet == convertedPin.Item2) as IxbeZoMicronPin;
                if (bodyPin != null)
                {
                    setAsOutputPin(bodyPin);
                }
            }
            // The detect pin is handled after the output pins, so if it also appears in the output
            // list its pull-high setting wins.
            System.Tuple<MicronPort, int> convertedDetectPin = convertFrom(model.DetectPin);
            MicronPin detectPin = body.Pins.FirstOrDefault((p) => p.Port == convertedDetectPin.Item1 && p.Feet == convertedDetectPin.Item2);
            if (detectPin != null)
            {
                setAsDetectPin(detectPin as IxbeZoMicronPin);
            }

            // The body now holds all the options; the converter turns it into the data written by
            // writeCbData.
            return ConfigBlockConverter.ConvertFrom(body);
        }

        private void writeCbData(string targetFileName, Quaneno.Core.ConfigBlockConvertResult data, IMicronMaskRom body)
        {
            // Pairs the body's id with the converted data; the third argument is passed as null.
            IxbeZoConfigureFile file = new IxbeZoConfigureFile(body.Id, data, null);
            ConfigureFileManager.Write(targetFileName, file);
        }

        private void setAsUnusedPin(IxbeZoMicronPin pin)
        {
            pin.Type = MicronPinType.Bidirectional;
            pin.PullHigh = OptionSwitch.Off;
            pin.RegisterPH = OptionSwitch.Off;
            pin.PullHighR = PullHighR._1_0MQ;
            pin.LargeSink = OptionSwitch.Off;
            pin.ConstantSink = OptionSwitch.Off;
        }

        private void setAsOutputPin(IxbeZoMicronPin pin)
        {
            pin.Type = MicronPinType.Bidirectional;
            pin.PullHigh = OptionSwitch.Off;
            pin.RegisterPH = OptionSwitch.Off;
            pin.PullHighR = PullHighR._1_0MQ;
            pin.LargeSink = OptionSwitch.Off;
            pin.ConstantSink = OptionSwitch.Off;
        }

        private void setAsDetectPin(IxbeZoMicronPin pin)
        {
            pin.Type = MicronPinType.Bidirectional;
            // The detect pin differs from the other two settings only in having pull-high switched
            // on.
            pin.PullHigh = OptionSwitch.On;
            pin.RegisterPH = OptionSwitch.Off;
            pin.PullHighR = PullHighR._1_0MQ;
            pin.LargeSink = OptionSwitch.Off;
            pin.ConstantSink = OptionSwitch.Off;
        }

        /**
         * param pin: pin id, as 'PA1'
         * return: the pair of port and feet.
         */
        private System.Tuple<MicronPort, int> convertFrom(PinId pin)
        {
            // Example: PB7 gives the text "PB7"; the regex splits it into PORT "PB" and FEET "7",
            // which become the pair (MicronPort.PB, 7). The pattern allows ports PA to PH and a
            // single digit only, so any other text throws ArgumentException.
            string text = pin.ToString();
            Regex reg = new Regex(@"^(?<PORT>P[A-H])(?<FEET>[0-9])$", RegexOptions.IgnoreCase);
            Match match = reg.Match(text);
            if (!match.Success)
            {
                throw new ArgumentException("pin name parsing error!");
            }

            MicronPort port = (MicronPort)Enum.Parse(typeof(MicronPort), match.Groups["PORT"].Value);
            int feet = StringUtils.ParseInteger(match.Groups["FEET"].Value);
            return new System.Tuple<MicronPort, int>(port, feet);
        }
        #endregion
    }
}
