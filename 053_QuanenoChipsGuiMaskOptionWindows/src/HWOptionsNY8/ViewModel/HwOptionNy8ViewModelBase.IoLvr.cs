/*
 * Copies each grid row's IO settings back onto the mask ROM's NY8 pins, toggles a row's IO
 * function or sink type when a grid cell is clicked, and picks LVR enable tables, default voltages
 * and warning voltages. The LVR data comes from LvrIrcTableMapping when the high oscillator is
 * internal and from LvrHighExtTableMapping otherwise. Each mapping goes from chip id to frequency
 * to a two-entry LvrConfig array, one entry per instruction clock selection. Ok() first saves,
 * then checks the stored LVR voltage against the warning level and the VDD voltage, and invokes
 * OkAction only if the VDD check passes. The virtual Custom* hooks run after the shared steps so
 * subclasses can add chip-specific handling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.Model;
using Quaneno.Chips.Gui.Service;
using Quaneno.Core;
using Quaneno.Tools;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel
{
    public partial class HwOptionNy8ViewModelBase : AbstractHwOptionViewModel
    {
        /// <summary>
        /// Pairs pins and models in order: the model index advances only when a pin's "port.feet"
        /// name matches the current model, so the rows must follow the pin order. Pins that are not
        /// NY8 pins are skipped without using up a model. For example, with pins PA.0, PA.1 and
        /// PB.0 and rows PA.0 and PB.0, PA.1 fails the name check and is left unchanged, and PB.0
        /// takes the second row.
        /// </summary>
        protected virtual void SaveIoModelGroup()
        {
            var modelIndex = 0;
            foreach (MicronPin pin in _maskRom.Pins)
            {
                if (!(pin is NY8MicronPin ny8Pin))
                {
                    continue;
                }

                if (modelIndex >= this.IoModelGroup.Count)
                {
                    break;
                }

                Model.IoModel model = this.IoModelGroup[modelIndex];

                var modelPinName = string.Format("{0}.{1}", ConvertUtility.GetPortString(ny8Pin.Port), ny8Pin.Feet);
                if (model.PinName != modelPinName)
                {
                    continue;
                }

                // Clears the three output flags before the switch so that moving a row from Buzzer
                // to PWM does not leave both enabled. The Buzzer, IR and PWM cases leave Type as
                // it was; only InstClockOut, Reset and the default case write Type.
                ny8Pin.BuzzerOutput = OptionSwitch.Disable;
                ny8Pin.PwmOutput = OptionSwitch.Disable;
                ny8Pin.IrTx = OptionSwitch.Disable;

                switch (model.IoType)
                {
                    case IoType.Buzzer:
                        ny8Pin.BuzzerOutput = OptionSwitch.Enable;
                        break;
                    case IoType.InstClockOut:
                        ny8Pin.Type = MicronPinType.PMode;
                        break;
                    case IoType.Ir:
                        ny8Pin.IrTx = OptionSwitch.Enable;
                        break;
                    case IoType.Pwm:
                        ny8Pin.PwmOutput = OptionSwitch.Enable;
                        break;
                    case IoType.Reset:
                        ny8Pin.Type = MicronPinType.Reset;
                        break;
                    default:
                        ny8Pin.Type = MicronPinType.InOut;
                        break;
                }
                // Analog input is a separate bool on the model, so it is written independently of
                // IoType.
                ny8Pin.AnalogInput = model.IsAnalogInput ? OptionSwitch.Enable : OptionSwitch.Disable;
                // SinkType holds a single value, so at most one of the three sink flags is
                // enabled, and Normal clears all three.
                ny8Pin.LargeSink = model.SinkType == SinkType.Large ? OptionSwitch.Enable : OptionSwitch.Disable;
                ny8Pin.ConstantSink = model.SinkType == SinkType.Constant ? OptionSwitch.Enable : OptionSwitch.Disable;
                ny8Pin.SmallSink = model.SinkType == SinkType.Small ? OptionSwitch.Enable : OptionSwitch.Disable;

                // Runs after the shared fields are written, so an override sees and can adjust the
                // final pin state.
                CustomSaveIoModel(model, ny8Pin);

                modelIndex += 1;

                // Stops once every row has been written; any pins left over keep their existing
                // settings.
                if (modelIndex == this.IoModelGroup.Count)
                {
                    break;
                }
            }
        }

        protected virtual void CustomSaveIoModel(Model.IoModel model, NY8MicronPin pin)
        {
        }

        /// <summary>
        /// Turns a click on a grid cell into a toggle on that row. Each IoType column flips between
        /// its own function and Normal, so choosing a function in one column replaces whatever
        /// IoType the row had before. Most columns require both the row and the column to be
        /// Visible, and some also require the row's enabled flag; the IR_TX column checks only the
        /// row.
        /// </summary>
        public override void OnCellChanged(DataGridCellInfo cellInfo)
        {
            if (!(cellInfo.Item is Model.IoModel model))
            {
                return;
            }

            if (cellInfo.Column == null)
            {
                return;
            }

            // Header is compared through object.Equals, so it must be exactly the string "Reset".
            // The Inst Clock column matches with Contains and the Comparator column with
            // StartsWith, so those headers may carry extra text.
            if (cellInfo.Column.Header.Equals("Reset"))
            {
                if (model.ResetVisibility != Visibility.Visible || ResetColumnVisibility != Visibility.Visible)
                {
                    return;
                }

                // Example: a row at Pwm becomes Reset on the first click and returns to Normal on
                // the second click.
                model.IoType = model.IoType == IoType.Reset ? IoType.Normal : IoType.Reset;
            }
            else if (cellInfo.Column.Header.ToString().Contains("Inst Clock"))
            {
                if (model.InstClockVisibility != Visibility.Visible || InstClockColumnVisibility != Visibility.Visible)
                {
                    return;
                }

                model.IoType = model.IoType == IoType.InstClockOut ? IoType.Normal : IoType.InstClockOut;
            }
            else if (cellInfo.Column.Header.Equals("PWM"))
            {
                if (model.PwmVisibility != Visibility.Visible
                    || PwmColumnVisibility != Visibility.Visible
                    || !model.IsPwmEnabled)
                {
                    return;
                }

                model.IoType = model.IoType == IoType.Pwm ? IoType.Normal : IoType.Pwm;
            }
            else if (cellInfo.Column.Header.Equals("IR_TX"))
            {
                if (model.IrVisibility != Visibility.Visible)
                {
                    return;
                }

                model.IoType = model.IoType == IoType.Ir ? IoType.Normal : IoType.Ir;
            }
            else if (cellInfo.Column.Header.Equals("Buzzer"))
            {
                if (model.BuzzerVisibility != Visibility.Visible
                    || BuzzerColumnVisibility != Visibility.Visible
                    || !model.IsBuzzerEnabled)
                {
                    return;
                }

                model.IoType = model.IoType == IoType.Buzzer ? IoType.Normal : IoType.Buzzer;
            }
            else if (cellInfo.Column.Header.ToString().StartsWith("Comparator"))
            {
                if (model.AnalogVisibility != Visibility.Visible
                    || AnalogColumnVisibility != Visibility.Visible
                    || !model.IsAnalogInputEnabled)
                {
                    return;
                }

                // Only the analog flag flips here; IoType is left alone, so a pin can be analog
                // input and also carry an IoType function.
                model.IsAnalogInput = !model.IsAnalogInput;
            }
            else if (cellInfo.Column.Header.Equals("Large Sink"))
            {
                if (model.SinkVisibility != Visibility.Visible
                    || SinkColumnVisibility != Visibility.Visible
                    || !model.IsSinkEnable)
                {
                    return;
                }

                // When IR current is High, the chip's large-current pin has its sink type locked.
                // The Large and Constant columns both refuse the change for that pin.
                if (IrCurrentVm.IrCurrent == PwmCurrent.High && IsLargeCurrentPin(model.PinName))
                {
                    return;
                }
                model.SinkType = model.SinkType == SinkType.Large ? SinkType.Normal : SinkType.Large;
            }
            else if (cellInfo.Column.Header.Equals("Constant Sink"))
            {
                if (model.SinkVisibility != Visibility.Visible
                    || SinkColumnVisibility != Visibility.Visible
                    || !model.IsSinkEnable)
                {
                    return;
                }

                if (IrCurrentVm.IrCurrent == PwmCurrent.High && IsLargeCurrentPin(model.PinName))
                {
                    return;
                }
                model.SinkType = model.SinkType == SinkType.Constant ? SinkType.Normal : SinkType.Constant;
            }

            // Also runs when the header matches none of the branches. It does not run when a guard
            // returned early, when the item is not an IoModel, or when the column is null.
            CustomCellChanged(model, cellInfo.Column.Header);
        }

        protected virtual void CustomCellChanged(Model.IoModel item, object header)
        {
        }

        /// <summary>
        /// Returns true for PA3 on HT45FA014, and for PB1 on every other chip except HT46FU24_A and
        /// HT46FU44C. Those two chips have no pin that passes this check.
        /// </summary>
        private bool IsLargeCurrentPin(string pinName)
        {
            if (_maskRom.Id == MaskRomId.HT45FA014 && pinName == Pa3Text)
            {
                return true;
            }
            else if (_maskRom.Id != MaskRomId.HT45FA014
                     && _maskRom.Id != MaskRomId.HT46FU24_A
                     && _maskRom.Id != MaskRomId.HT46FU44C
                     && pinName == Pb1Text)
            {
                return true;
            }
            return false;
        }

        protected virtual void GetInternalTimerSourceText()
        {
            // The internal low oscillator shows InternalSourceText, and any other low oscillator
            // mode shows "E__LXT".
            this.Timer0SourceVm.InternalSourceText =
                this.OscFrequencyVm.LowOsc == OscMode.InternalOscillator ? InternalSourceText : "E__LXT";
            this.Timer0SourceVm.ExCkiText = ExCkiText;

            // Instruction clock visibility depends on the low oscillator, so it is refreshed
            // whenever the timer source text changes.
            this.SetInstClockVisibility();
        }
        
        /// <summary>
        /// Chooses the frequency key from the high oscillator. In both external modes HighIrcFreq
        /// is reset to the chip default and the crystal frequency is used as the key. In the
        /// internal mode the IRC frequency is used.
        /// </summary>
        protected virtual void ChangeLvrVoltageStatus()
        {
            IrcFreq ircFreq;
            bool isIrcMode;
            switch (this.OscFrequencyVm.HighOsc)
            {
                case OscMode.ExternalFrequency:
                    this.OscFrequencyVm.HighIrcFreq = _maskRom.GetDefaultIrcFreq();
                    ircFreq = this.OscFrequencyVm.HighCrystal;
                    isIrcMode = false;
                    break;
                case OscMode.ExternalOscillator:
                    this.OscFrequencyVm.HighIrcFreq = this._maskRom.GetDefaultIrcFreq();
                    ircFreq = this.OscFrequencyVm.Crystal;
                    isIrcMode = false;
                    break;
                default:
                    ircFreq = this.OscFrequencyVm.HighIrcFreq;
                    isIrcMode = true;
                    break;
            }

            // Visibility is refreshed before the table lookups, so it is updated even when the
            // method returns early because a chip has no table.
            this.SetInstClockVisibility();

            // Eleven entries, all enabled, used only when the chosen frequency is missing from the
            // chip's table.
            var defaultLvrTable = new[] { true, true, true, true, true, true, true, true, true, true, true };

            Dictionary<IrcFreq, LvrConfig[]> table;
            if (!isIrcMode)
            {
                var hasConfig = LvrHighExtTableMapping.TryGetValue(_maskRom.Id, out table);
                if (!hasConfig)
                {
                    // A chip without a table leaves LvrVm exactly as it was.
                    return;
                }
            }
            else
            {
                var hasConfig = LvrIrcTableMapping.TryGetValue(_maskRom.Id, out table);
                if (!hasConfig)
                {
                    return;
                }
            }

            var hasFrequency = table.TryGetValue(ircFreq, out var tmpFrequencyVm);

            if (!hasFrequency)
            {
                // In external modes HighIrcFreq was just reset to the chip default, so this 16 MHz
                // test reads that default value and not the crystal frequency.
                if (this.OscFrequencyVm.HighIrcFreq == IrcFreq.F16MHz
                    && this.OscFrequencyVm.InstructionClock == InstructionClockSelection.Duty8)
                {
                    defaultLvrTable[0] = false;
                }

                this.LvrVm.SetLvrEnable(defaultLvrTable);
                this.LvrVm.LvrVoltage = LvrVoltage.VDefault;
                this.LvrVm.DefaultVoltage = LvrVoltage.VDefault;
                this.LvrVm.WarningVoltage = LvrVoltage.NotSet;
                return;
            }

            // Duty16 takes the second entry and every other selection takes the first.
            // GetLvrConfig instead picks the first entry only for Duty8.
            var vm = this.OscFrequencyVm.InstructionClock == InstructionClockSelection.Duty16
                ? tmpFrequencyVm[1]
                : tmpFrequencyVm[0];
            this.LvrVm.SetLvrEnable(vm.EnableTable);
            this.LvrVm.LvrVoltage = vm.DefaultLvr;
            this.LvrVm.DefaultVoltage = vm.DefaultLvr;
            this.LvrVm.WarningVoltage = vm.WarningLvr;

            // HT46F51 and HT46F53 with a 2.7 V default get a 2.4 V warning level; Ok() applies the
            // same rule.
            if (new[] { MaskRomId.HT46F51, MaskRomId.HT46F53 }.Any(body => body == this._maskRom.Id)
                && this.LvrVm.DefaultVoltage == LvrVoltage.V2_7)
            {
                this.LvrVm.WarningVoltage = LvrVoltage.V2_4;
            }
        }
        
        /// <summary>
        /// The instruction clock column is shown only when both oscillators are internal. When it
        /// is hidden, rows set to InstClockOut fall back to Normal, so SaveIoModelGroup never
        /// writes a hidden choice.
        /// </summary>
        protected virtual void SetInstClockVisibility()
        {
            var visible = Visibility.Hidden;
            if (this.OscFrequencyVm.HighOsc == OscMode.InternalOscillator
                && this.OscFrequencyVm.LowOsc == OscMode.InternalOscillator)
            {
                visible = Visibility.Visible;
            }

            foreach (Model.IoModel io in _supportInstClockIos)
            {
                io.InstClockVisibility = visible;

                if (visible == Visibility.Hidden && io.IoType == IoType.InstClockOut)
                {
                    io.IoType = IoType.Normal;
                }
            }
        }

        /// <summary>
        /// Collects the pin's special functions in a fixed order and returns true if it found at
        /// least one. Ir and AnalogInput are added only when the mask ROM also reports
        /// HardwareFunction.Ir.
        /// </summary>
        protected bool IsSupportSpecialFunction(NY8MicronPin pin, IMicronMaskRom maskRom, out List<MicronPinFunction> functionList)
        {
            functionList = new List<MicronPinFunction>();
            if (pin.Supports(MicronPinFunction.Buzzer)) functionList.Add(MicronPinFunction.Buzzer);
            if (pin.Supports(MicronPinFunction.PwmOutput)) functionList.Add(MicronPinFunction.PwmOutput);
            if (pin.Supports(MicronPinFunction.SmallSink)) functionList.Add(MicronPinFunction.SmallSink);
            if (pin.Supports(MicronPinFunction.ConstantSink)) functionList.Add(MicronPinFunction.ConstantSink);
            if (pin.Supports(MicronPinFunction.LargeSink)) functionList.Add(MicronPinFunction.LargeSink);
            if (pin.Supports(MicronPinFunction.Ir) && maskRom.Supports(HardwareFunction.Ir)) functionList.Add(MicronPinFunction.Ir);
            if (pin.Supports(MicronPinFunction.AnalogInput) && maskRom.Supports(HardwareFunction.Ir)) functionList.Add(MicronPinFunction.AnalogInput);
            if (pin.Supports(MicronPinFunction.InstructionClock)) functionList.Add(MicronPinFunction.InstructionClock);
            if (pin.Supports(MicronPinFunction.Reset)) functionList.Add(MicronPinFunction.Reset);

            return functionList.Count != 0;
        }

        /// <summary>
        /// Raises LvrVm.LvrVoltage to the lowest enabled level when CheckLvrVoltage finds the mask
        /// ROM's voltage below it. Nothing changes when the config is the None result, when no
        /// level is enabled, or when the tool is Nyipc.
        /// </summary>
        protected void CheckLowestLvrVoltage(NY8MaskRom maskRom, IrcFreq ircFrequency)
        {
            LvrConfig lvrConfig = GetLvrConfig(maskRom.HighOsc, ircFrequency, maskRom.InstructionClock);
            if (LvrVoltage.None != lvrConfig.DefaultLvr)
            {
                LvrVoltage lowestVoltage = GetLowestSupportedVoltage(lvrConfig);
                if (lowestVoltage != LvrVoltage.None && CheckLvrVoltage(maskRom.LvrVoltage, lowestVoltage))
                {
                    LvrVm.LvrVoltage = lowestVoltage;
                }
            }
        }

        /// <summary>
        /// When the chip or the frequency is missing, returns LvrConfig(None, null, true), which
        /// callers detect through DefaultLvr == None. That result has a null EnableTable, which
        /// GetLowestSupportedVoltage never reads because it returns early on None.
        /// </summary>
        protected virtual LvrConfig GetLvrConfig(OscMode mode, IrcFreq freq, InstructionClockSelection instructionClock)
        {
            var supportOsc = mode == OscMode.InternalOscillator
                ? HwOptionNy8ViewModelBase.LvrIrcTableMapping.TryGetValue(this._maskRom.Id, out var lvrTable)
                : HwOptionNy8ViewModelBase.LvrHighExtTableMapping.TryGetValue(_maskRom.Id, out lvrTable);

            if (!supportOsc)
            {
                return new LvrConfig(LvrVoltage.None, null, true);
            }

            var supportFreq = lvrTable.TryGetValue(freq, out var ny8LvrConfigs);

            return supportFreq ? ny8LvrConfigs[instructionClock == InstructionClockSelection.Duty8 ? 0 : 1]
                : new LvrConfig(LvrVoltage.None, null, true);
        }

        protected LvrVoltage GetLowestSupportedVoltage(LvrConfig lvrConfig)
        {
            if (lvrConfig.DefaultLvr == LvrVoltage.None)
            {
                return LvrVoltage.None;
            }
            // Takes the first enabled index and maps it through LvrVoltageMapping. For example, an
            // enable table starting {false, false, true} yields LvrVoltageMapping[2]; an all-false
            // table yields None.
            int index = -1;
            for (int i = 0; i < lvrConfig.EnableTable.Length; i++)
            {
                if (lvrConfig.EnableTable[i])
                {
                    index = i;
                    break;
                }
            }

            if (-1 == index)
            {
                return LvrVoltage.None;
            }
            return LvrVoltageMapping[index];
        }

        /// <summary>
        /// Compares the enum's numeric values. Disable counts as 15, so it falls below only levels
        /// numbered above 15, and NotSet on either side counts as -1. A NotSet current voltage is
        /// therefore below any level numbered 0 or higher, and a NotSet lowest level is never
        /// exceeded from below.
        /// </summary>
        protected bool CheckLvrVoltage(LvrVoltage currentVoltage, LvrVoltage lowestVoltage)
        {
            if (_toolId == ToolId.Nyipc)
            {
                return false;
            }

            int curVoltage = (int)currentVoltage;
            int lowVoltage = (int)lowestVoltage;
            if (currentVoltage == LvrVoltage.Disable)
            {
                curVoltage = 15;
            }
            if (lowestVoltage == LvrVoltage.NotSet)
            {
                lowVoltage = -1;
            }

            if (currentVoltage == LvrVoltage.NotSet)
            {
                curVoltage = -1;
            }

            return curVoltage < lowVoltage;
        }

        /// <summary>
        /// Maps the high oscillator mode to its display text; any other mode gives an empty string.
        /// </summary>
        protected string GetHighFrequencyString(OscMode oscMode)
        {
            switch (oscMode)
            {
                case OscMode.InternalOscillator:
                    return InternalHrcText;
                case OscMode.ExternalOscillator:
                    return ExternalXtText;
                case OscMode.ExternalFrequency:
                    return ExternalHxtText;
                default:
                    return string.Empty;

            }
        }

        /// <summary>
        /// Maps the low oscillator mode to its display text; any other mode gives an empty string.
        /// </summary>
        protected string GetLowFrequencyString(OscMode oscMode)
        {
            switch (oscMode)
            {
                case OscMode.InternalOscillator:
                    return InternalSourceText;
                case OscMode.ExternalLowOscillator:
                    return "E__LXT";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Returns true when compVoltage counts as lower than defaultVoltage. The rules apply in
        /// this order: a Disable comparison value is never lower, a NotSet default is never
        /// exceeded, and NotSet or VUserDefine comparison values always count as lower. V3_0
        /// against V3_3 is not lower, V3_6 against a Disable default is lower, and every other pair
        /// follows enum order.
        /// </summary>
        protected bool CompareLvrVoltage(LvrVoltage compVoltage, LvrVoltage defaultVoltage)
        {
            if (compVoltage == LvrVoltage.Disable)
            {
                return false;
            }

            if (defaultVoltage == LvrVoltage.NotSet)
            {
                return false;
            }

            if (compVoltage == LvrVoltage.NotSet || compVoltage == LvrVoltage.VUserDefine)
            {
                return true;
            }

            if (compVoltage == LvrVoltage.V3_0 && defaultVoltage == LvrVoltage.V3_3)
            {
                return false;
            }

            if (compVoltage == LvrVoltage.V3_6 && defaultVoltage == LvrVoltage.Disable)
            {
                return true;
            }
            
            return compVoltage < defaultVoltage;
        }

        /// <summary>
        /// Linear search that returns the first row with an exact pin name match, or null when
        /// there is none.
        /// </summary>
        protected Model.IoModel GetIoModelByPinName(string pinName)
        {
            foreach (Model.IoModel model in this.IoModelGroup)
            {
                if (pinName == model.PinName)
                {
                    return model;
                }
            }
            return null;
        }

        /// <summary>
        /// Merges the mask ROM's two LVR fields into one selection. Any combination not listed
        /// falls back to RegisterControl.
        /// </summary>
        private LvrSettingWithHaltMode GetLvrSettingFromMaskRom(NY8MaskRom maskRom)
        {
            LvrSetting setting = maskRom.LvrSetting;
            LvrControlInHaltMode haltMode = maskRom.LvrControlInHaltMode;
            if (setting == LvrSetting.RegisterControl && haltMode == LvrControlInHaltMode.RegisterControl)
            {
                return LvrSettingWithHaltMode.RegisterControl;
            }
            else if (setting == LvrSetting.RegisterControl && haltMode == LvrControlInHaltMode.NotControl)
            {
                return LvrSettingWithHaltMode.RegisterControlHaltModeOff;
            }
            else if (setting == LvrSetting.AlwaysOn && haltMode == LvrControlInHaltMode.RegisterControl)
            {
                return LvrSettingWithHaltMode.AlwaysOn;
            }
            else if (setting == LvrSetting.AlwaysOn && haltMode == LvrControlInHaltMode.NotControl)
            {
                return LvrSettingWithHaltMode.OperationOnHaltModeOff;
            }
            else
            {
                return LvrSettingWithHaltMode.RegisterControl;
            }
        }

        /// <summary>
        /// Reverse of GetLvrSettingFromMaskRom: writes both mask ROM fields from the merged value.
        /// Unknown values, like RegisterControl itself, set both fields to RegisterControl.
        /// </summary>
        private void SetLvrSettingByLvrSettingWithHaltMode(LvrSettingWithHaltMode lvrWithHaltMode)
        {
            switch (lvrWithHaltMode)
            {
                case LvrSettingWithHaltMode.AlwaysOn:
                    _maskRom.LvrSetting = LvrSetting.AlwaysOn;
                    _maskRom.LvrControlInHaltMode = LvrControlInHaltMode.RegisterControl;
                    break;
                case LvrSettingWithHaltMode.OperationOnHaltModeOff:
                    _maskRom.LvrSetting = LvrSetting.AlwaysOn;
                    _maskRom.LvrControlInHaltMode = LvrControlInHaltMode.NotControl;
                    break;
                case LvrSettingWithHaltMode.RegisterControlHaltModeOff:
                    _maskRom.LvrSetting = LvrSetting.RegisterControl;
                    _maskRom.LvrControlInHaltMode = LvrControlInHaltMode.NotControl;
                    break;
                default:
                    _maskRom.LvrSetting = LvrSetting.RegisterControl;
                    _maskRom.LvrControlInHaltMode = LvrControlInHaltMode.RegisterControl;
                    break;
            }
        }

        protected override void Ok()
        {
            // Saves first so that the checks below read the values just chosen in the dialog.
            Save(string.Empty);

            // confirm lvr & lvr warning 
            var highFreq = (_maskRom.HighOsc == OscMode.InternalOscillator) ? _maskRom.IrcFreq : _maskRom.HighXTFreq;

            if (_maskRom.HighOsc == OscMode.ExternalOscillator)
            {
                highFreq = IrcFreq.F4096K;
            }

            var lvrConfig = GetLvrConfig(_maskRom.HighOsc, highFreq, _maskRom.InstructionClock);

            // A missing config falls back to VDefault with no warning level.
            if (lvrConfig.DefaultLvr == LvrVoltage.None)
            {
                lvrConfig.DefaultLvr = LvrVoltage.VDefault;
                lvrConfig.WarningLvr = LvrVoltage.NotSet;
            }

            if (new[] { MaskRomId.HT46F51, MaskRomId.HT46F53 }.Any(body => body == _maskRom.Id) && lvrConfig.DefaultLvr == LvrVoltage.V2_7)            {
                lvrConfig.WarningLvr = LvrVoltage.V2_4;
            }

            // HT46F56 on a 24 MHz external crystal with Duty8 gets a 2.4 V warning level
            // regardless of the table.
            if (_maskRom.Id == MaskRomId.HT46F56
                && this.OscFrequencyVm.HighOsc == OscMode.ExternalFrequency
                && this.OscFrequencyVm.HighCrystal == IrcFreq.F24MHz
                && this.OscFrequencyVm.InstructionClock == InstructionClockSelection.Duty8)
            {
                lvrConfig.WarningLvr = LvrVoltage.V2_4;
            }

            // The warning is only shown; the dialog still continues to the VDD check.
            if (Ny8LvrCompareConverter.CompareLvrVoltage(_maskRom.LvrVoltage, lvrConfig.WarningLvr))
            {
                MessageService.ShowWarning(MessageService.GetMessageString(GetLVRWarningMessageCode(lvrConfig)), MessageService.GetMessageString("M0000"));
            }
            
            // With VDD at 4.8 V, an error is shown and OkAction is skipped when
            // Ny8LvrCompareConverter reports true for V4_2 against the stored LVR voltage, which
            // leaves the dialog open.
            if (_maskRom.VddVoltage == VddVoltage.V4_8
                && Ny8LvrCompareConverter.CompareLvrVoltage(LvrVoltage.V4_2, _maskRom.LvrVoltage))
            {
                MessageService.ShowError(MessageService.GetMessageString("E0002"), MessageService.GetMessageString("M0000"));
                return;
            }

            this.OkAction.Invoke();
        }

        /// <summary>
        /// Returns W0007 only for HT46F51 or HT46F53 with a 2.7 V default, and W0000 in every other
        /// case.
        /// </summary>
        private string GetLVRWarningMessageCode(LvrConfig lvrConfig)
        {
            var content = string.Empty;
            if (new[] { MaskRomId.HT46F51, MaskRomId.HT46F53 }.Any(id => id == _maskRom.Id))
            {
                if (lvrConfig.DefaultLvr == LvrVoltage.V2_7)
                {
                    content = "W0007";
                }
                else
                {
                    content = "W0000";
                }
            }
            else
            {
                content = "W0000";
            }
            return content;
        }
    }
}
