/*
 * Builds the named integer option symbols for an NY7MaskRom configuration. It follows the NY5Q
 * table but covers ports A to F and adds the PP gain and constant-sink options.
 * CreateNY7OptionDefine casts the mask, finds the IR output pin and adds each entry in a fixed
 * order through AddTo, which lowercases the key. Per-pin values come from tests passed to
 * Common.ToPx_BitEnable, and the address width is looked up from the series and chip id.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.Configure.Core;
using System.Collections.ObjectModel;


namespace Quaneno.Assembly.Asm.FwDef
{
    // VALRATRA Define

    /// <summary>
    /// VALRATRA na define untuk ic
    /// </summary>
    class FirmwarePredefineVALRATRA
    {
        #region Create()
        /// <summary>
        /// Entry order is fixed and each key appears once per call; every pin-based group lists
        /// ports A through F.
        /// </summary>
        public static List<KeyValuePair<string, int>> CreateNY7OptionDefine(IConfigureFile configFile)
        {
            // Returns null when the configuration is not an VALRATRA mask ROM.
            NY7MaskRom mask = Common.ToMaskRom(configFile) as NY7MaskRom;
            if (mask == null)
            {
                return null;
            }
            
            // 取得 IR 腳位
            NY7MicronPin ir = Common.SelectPin(mask.Pins, delegate(NY7MicronPin pin) { return pin.Type == MicronPinType.IR_Output; });
            
            // 操作配置
            List<KeyValuePair<string, int>> options = new List<KeyValuePair<string, int>>();
            // VddVoltage.V3_0 selects 0x001e and any other voltage selects 0x002d, as in NY5Q, but
            // the value is read from the VDD property.
            AddTo(options, "OPT_VDD", mask.VDD == VddVoltage.V3_0 ? 0x001e : 0x002d);
            AddTo(options, "OPT_PWM_Current", Common.ToPwmCurrent(mask.PwmCurrent));
            // OPT_PPGain_Opt appears only in this table; NY5Q has OPT_PWM_SndQlty in this
            // position.
            AddTo(options, "OPT_PPGain_Opt", Common.ToPpGain(mask.Gain));
            // OPT_IR_En is 1 when an IR output pin was found; with no pin, TxData and TxCtrl below
            // are both 0.
            AddTo(options, "OPT_IR_En", (ir == null) ? 0 : 1);
            AddTo(options, "OPT_IR_TxData", ToIR_TxData(ir));
            AddTo(options, "OPT_IR_TxCtrl", ToIR_TxCtrl(ir));
            // VALRATRA uses an IR transmit bit of 0x4, unlike the NY5Q value of 0x1.
            AddTo(options, "OPT_IR_TxBit", 0x4);
            AddTo(options, "OPT_IR_Carrier", mask.IrCarry == IrCarry.Enable ? 1 : 0);
            AddTo(options, "OPT_PA_RegPH", ToPx_RegPH(MicronPort.PORTA, mask.Pins));
            AddTo(options, "OPT_PB_RegPH", ToPx_RegPH(MicronPort.PORTB, mask.Pins));
            AddTo(options, "OPT_PC_RegPH", ToPx_RegPH(MicronPort.PORTC, mask.Pins));
            AddTo(options, "OPT_PD_RegPH", ToPx_RegPH(MicronPort.PORTD, mask.Pins));
            AddTo(options, "OPT_PE_RegPH", ToPx_RegPH(MicronPort.PORTE, mask.Pins));
            AddTo(options, "OPT_PF_RegPH", ToPx_RegPH(MicronPort.PORTF, mask.Pins));
            AddTo(options, "OPT_PA_PhEn", ToPx_PhEn(MicronPort.PORTA, mask.Pins));
            AddTo(options, "OPT_PB_PhEn", ToPx_PhEn(MicronPort.PORTB, mask.Pins));
            AddTo(options, "OPT_PC_PhEn", ToPx_PhEn(MicronPort.PORTC, mask.Pins));
            AddTo(options, "OPT_PD_PhEn", ToPx_PhEn(MicronPort.PORTD, mask.Pins));
            AddTo(options, "OPT_PE_PhEn", ToPx_PhEn(MicronPort.PORTE, mask.Pins));
            AddTo(options, "OPT_PF_PhEn", ToPx_PhEn(MicronPort.PORTF, mask.Pins));
            // On VALRATRA the pull-high resistor is chosen once for the whole chip, so each port's type
            // is either all four bits set or none, rather than being built pin by pin.
            AddTo(options, "OPT_PA_PhType", mask.PullHighR == PullHighR.V20k ? 0xf : 0x0);
            AddTo(options, "OPT_PB_PhType", mask.PullHighR == PullHighR.V20k ? 0xf : 0x0);
            AddTo(options, "OPT_PC_PhType", mask.PullHighR == PullHighR.V20k ? 0xf : 0x0);
            AddTo(options, "OPT_PD_PhType", mask.PullHighR == PullHighR.V20k ? 0xf : 0x0);
            AddTo(options, "OPT_PE_PhType", mask.PullHighR == PullHighR.V20k ? 0xf : 0x0);
            AddTo(options, "OPT_PF_PhType", mask.PullHighR == PullHighR.V20k ? 0xf : 0x0);
            // Constant-sink bits come from each pin's ConstantSink switch and have no match in the
            // NY5Q table.
            AddTo(options, "OPT_PA_CS", ToPx_CS(MicronPort.PORTA, mask.Pins));
            AddTo(options, "OPT_PB_CS", ToPx_CS(MicronPort.PORTB, mask.Pins));
            AddTo(options, "OPT_PC_CS", ToPx_CS(MicronPort.PORTC, mask.Pins));
            AddTo(options, "OPT_PD_CS", ToPx_CS(MicronPort.PORTD, mask.Pins));
            AddTo(options, "OPT_PE_CS", ToPx_CS(MicronPort.PORTE, mask.Pins));
            AddTo(options, "OPT_PF_CS", ToPx_CS(MicronPort.PORTF, mask.Pins));
            AddTo(options, "OPT_PA_LS", ToPx_LS(MicronPort.PORTA, mask.Pins));
            AddTo(options, "OPT_PB_LS", ToPx_LS(MicronPort.PORTB, mask.Pins));
            AddTo(options, "OPT_PC_LS", ToPx_LS(MicronPort.PORTC, mask.Pins));
            AddTo(options, "OPT_PD_LS", ToPx_LS(MicronPort.PORTD, mask.Pins));
            AddTo(options, "OPT_PE_LS", ToPx_LS(MicronPort.PORTE, mask.Pins));
            AddTo(options, "OPT_PF_LS", ToPx_LS(MicronPort.PORTF, mask.Pins));
            AddTo(options, "OPT_CLK", Common.ToClk(mask.SystemClock));
            // Clock and port enable use the same Common helpers as the NY5Q table.
            AddTo(options, "OPT_PortEnable", Common.ToPortEnable(mask.Pins));
            // On VALRATRA the address width comes from the series and chip id, not from the ROM size.
            AddTo(options, "OPT_AddressBit", ToAddrBit(mask));
            // Body and series are both derived from the text of the mask id.
            AddTo(options, "OPT_Body", Common.ToIcBody(mask.Id.ToString()));
            AddTo(options, "OPT_Series", Common.ToIcSeries(mask.Id.ToString()));
            return options;
        }
        /// <summary>
        /// Every stored key is lowercase; for example OPT_PF_LS is stored as opt_pf_ls.
        /// </summary>
        static void AddTo(List<KeyValuePair<string, int>> table, string key, int value)
        { 
            table.Add(new KeyValuePair<string, int>(key.ToLower(), value));
        }
        
        /// <summary>
        /// NY7P and NY7A give 0x12 (18). NY7V gives 0x15 (21) for the six ids listed and 0x14 (20)
        /// for any other id. Any other series gives 0.
        /// </summary>
        static int ToAddrBit(NY7MaskRom mask)
        {
            switch (mask.Series)
            {
                case ChipSeries.NY7P:
                case ChipSeries.NY7A:
                    return 0x12;
                case ChipSeries.NY7V:
                    // This inner switch on Id is reached only for NY7V; an id not in the list
                    // falls through to 0x14.
                    switch (mask.Id)
                    {
                        case MaskRomId.NY5V_8_48M:
                        case MaskRomId.NY5V_4_48M:
                        case MaskRomId.NY5V_8_60M:
                        case MaskRomId.NY5V_4_60M:
                        case MaskRomId.NY5V_8_120M:
                        case MaskRomId.NY5V_4_120M:
                            return 0x15;
                    }
                    return 0x14;
            }
            return 0;
        }
        /// <summary>
        /// The control value is the data value plus one; for example port D data 26 gives 27. With
        /// no IR pin, both are 0.
        /// </summary>
        static int ToIR_TxCtrl(NY7MicronPin ir_tx_pin)
        {
            int data = ToIR_TxData(ir_tx_pin);
            if (data == 0)
            {
                return 0;
            }
            return data + 1;
        }
        
        static int ToIR_TxData(NY7MicronPin ir_tx_pin)
        {
            if (ir_tx_pin == null)
            {
                return 0;
            }
            // Only ports B, D and F have their own values; every other port, including A, C and E,
            // falls through to 20, so ToIR_TxCtrl gives 21.
            switch (ir_tx_pin.Port)
            {
                case MicronPort.PORTB: return 22;
                case MicronPort.PORTD: return 26;
                case MicronPort.PORTF: return 30;
            }
            return 20;
        }
        
        /// <summary>
        /// Passes the ConstantSink test for NY7 pins to Common.ToPx_BitEnable; the LS, PhEn and
        /// RegPH helpers below differ only in the pin setting they check.
        /// </summary>
        static int ToPx_CS(MicronPort port, System.Collections.ObjectModel.ReadOnlyCollection<MicronPin> pins)
        {
            return Common.ToPx_BitEnable(port, pins, (NY7MicronPin pin) => pin.ConstantSink == OptionSwitch.On);
        }
        
        static int ToPx_LS(MicronPort port, System.Collections.ObjectModel.ReadOnlyCollection<MicronPin> pins)
        {
            return Common.ToPx_BitEnable(port, pins, (NY7MicronPin pin) => pin.LargeSink == OptionSwitch.On);
        }
        
        static int ToPx_PhEn(MicronPort port, System.Collections.ObjectModel.ReadOnlyCollection<MicronPin> pins)
        {
            return Common.ToPx_BitEnable(port, pins, (NY7MicronPin pin) => pin.PullHigh == OptionSwitch.On);
        }
        
        static int ToPx_RegPH(MicronPort port, System.Collections.ObjectModel.ReadOnlyCollection<MicronPin> pins)
        {
            return Common.ToPx_BitEnable(port, pins, (NY7MicronPin pin) => pin.RegisterPH == OptionSwitch.On);
        }
        #endregion
    }
}
