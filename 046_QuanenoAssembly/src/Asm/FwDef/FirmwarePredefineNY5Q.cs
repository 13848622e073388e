/*
 * Builds the list of named integer option symbols for an IxbeZo mask ROM from a configuration
 * file. The entry method casts the mask, finds the IR output pin, then adds each option in a fixed
 * order through AddTo, which lowercases every key. Per-port values for ports A to E come from pin
 * tests passed to Common.ToPx_BitEnable. Voltage, clock, port enable, body and series come from
 * fixed choices or Common helpers. ToAddrBit is the one public helper; the others are private to
 * this calculation.
 */
using System;
using System.Collections.Generic;
using Quaneno.Configure.Core;
using Quaneno.Core;


namespace Quaneno.Assembly.Asm.FwDef
{

    /// <summary>
    /// NY5Q na define untuk ic
    /// </summary>
    static class FirmwarePredefineNY5Q
    {
        /// <summary>
        /// note: key value
        /// harus sebagai symbol yang sama di dalam file *.def
        /// </summary>
        public static List<KeyValuePair<string, int>> CreateNY5QOptionDefine(IConfigureFile configFile)
        {
            // Any configuration whose mask ROM is not an IxbeZo mask yields null rather than an
            // empty list, so callers must check for null before using the symbols.
            IxbeZoMaskRom mask = Common.ToMaskRom(configFile) as IxbeZoMaskRom;
            if (mask == null)
            {
                return null;
            }
            
            // 取得 IR 腳位
            IxbeZoMicronPin ir =
                Common.SelectPin(
                    mask.Pins, 
                    delegate(IxbeZoMicronPin pin) { return pin.Type == MicronPinType.IR_Output; });

            // 操作配置
            List<KeyValuePair<string, int>> options = new List<KeyValuePair<string, int>>();
            // VddVoltage.V3_0 selects 0x001e; any other voltage selects 0x002d.
            AddTo(options, "OPT_VDD", mask.VddVoltage == VddVoltage.V3_0 ? 0x001e : 0x002d);
            AddTo(options, "OPT_PWM_Current", Common.ToPwmCurrent(mask.PwmCurrent));
            AddTo(options, "OPT_PWM_SndQlty", (mask.PwmHighQuality == OptionSwitch.On) ? 1 : 0);
            // OPT_IR_En is 1 when an IR output pin was found; with no pin, the TxData and TxCtrl
            // entries below are both 0.
            AddTo(options, "OPT_IR_En", (ir == null) ? 0 : 1);
            AddTo(options, "OPT_IR_TxData", ToIR_TxData(ir));
            AddTo(options, "OPT_IR_TxCtrl", ToIR_TxCtrl(ir));
            // This chip uses a fixed IR transmit bit of 0x1, unlike the VALRATRA table, which uses 0x4.
            AddTo(options, "OPT_IR_TxBit", 0x1);
            AddTo(options, "OPT_IR_Carrier", mask.IrCarry == IrCarry.Enable ? 1 : 0);
            // Each pin-based group lists ports A through E in that order; unlike the VALRATRA
            // table, there is no port F entry.
            AddTo(options, "OPT_PA_RegPH", ToPx_RegPH(MicronPort.PORTA, mask.Pins));
            AddTo(options, "OPT_PB_RegPH", ToPx_RegPH(MicronPort.PORTB, mask.Pins));
            AddTo(options, "OPT_PC_RegPH", ToPx_RegPH(MicronPort.PORTC, mask.Pins));
            AddTo(options, "OPT_PD_RegPH", ToPx_RegPH(MicronPort.PORTD, mask.Pins));
            AddTo(options, "OPT_PE_RegPH", ToPx_RegPH(MicronPort.PORTE, mask.Pins));
            AddTo(options, "OPT_PA_PhEn", ToPx_PhEn(MicronPort.PORTA, mask.Pins));
            AddTo(options, "OPT_PB_PhEn", ToPx_PhEn(MicronPort.PORTB, mask.Pins));
            AddTo(options, "OPT_PC_PhEn", ToPx_PhEn(MicronPort.PORTC, mask.Pins));
            AddTo(options, "OPT_PD_PhEn", ToPx_PhEn(MicronPort.PORTD, mask.Pins));
            AddTo(options, "OPT_PE_PhEn", ToPx_PhEn(MicronPort.PORTE, mask.Pins));
            // Here the pull-high type is built pin by pin from each pin's own PullHighR setting.
            AddTo(options, "OPT_PA_PhType", ToPx_PhType(MicronPort.PORTA, mask.Pins));
            AddTo(options, "OPT_PB_PhType", ToPx_PhType(MicronPort.PORTB, mask.Pins));
            AddTo(options, "OPT_PC_PhType", ToPx_PhType(MicronPort.PORTC, mask.Pins));
            AddTo(options, "OPT_PD_PhType", ToPx_PhType(MicronPort.PORTD, mask.Pins));
            AddTo(options, "OPT_PE_PhType", ToPx_PhType(MicronPort.PORTE, mask.Pins));
            AddTo(options, "OPT_PA_LS", ToPx_LS(MicronPort.PORTA, mask.Pins));
            AddTo(options, "OPT_PB_LS", ToPx_LS(MicronPort.PORTB, mask.Pins));
            AddTo(options, "OPT_PC_LS", ToPx_LS(MicronPort.PORTC, mask.Pins));
            AddTo(options, "OPT_PD_LS", ToPx_LS(MicronPort.PORTD, mask.Pins));
            AddTo(options, "OPT_PE_LS", ToPx_LS(MicronPort.PORTE, mask.Pins));
            AddTo(options, "OPT_CLK", Common.ToClk(mask.SystemClock));
            AddTo(options, "OPT_PortEnable", Common.ToPortEnable(mask.Pins));
            // Address width is derived from the ROM word count, not from the chip id as on VALRATRA.
            AddTo(options, "OPT_AddressBit", ToAddrBit(mask.RomSizeInWord));
            AddTo(options, "OPT_Body", Common.ToIcBody(mask.Id.ToString()));
            AddTo(options, "OPT_Series", Common.ToIcSeries(mask.Id.ToString()));
            return options;
        }
        
        /// <summary>
        /// Returns the smallest bit count from 18 to 22 that covers every word index, and never
        /// more than 22. For example, 0x40000 words gives size 0x3FFFF, which has no bits at or
        /// above bit 18, so the result is 18. For 0x80000 words, size 0x7FFFF has bit 18 set, so
        /// the loop moves on and returns 19.
        /// </summary>
        public static int ToAddrBit(int romSizeInWord)
        {
            // Subtracting one turns the word count into the highest word index; a count of 0 wraps
            // to 0xFFFFFFFF after the uint cast and ends at the cap of 22.
            uint size = (uint)(romSizeInWord - 0x1);
            for (int shiftBit = 18; shiftBit <= 22; ++shiftBit)
            {
                // The mask clears the low shiftBit bits, so the test passes only when the index
                // fits in shiftBit bits.
                if ((size & (~((1 << shiftBit) - 0x1))) == 0)
                {
                    return shiftBit;
                }
            }
            return 22;
        }

        static void AddTo(List<KeyValuePair<string, int>> table, string key, int value) 
        { 
            // Every stored key is lowercase; for example OPT_VDD is stored as opt_vdd.
            table.Add(new KeyValuePair<string, int>(key.ToLower(), value));
        }
        
        /// <summary>
        /// The control value is the data value plus one; for example port B data 0x01e2 gives
        /// 0x01e3. With no IR pin, both are 0.
        /// </summary>
        static int ToIR_TxCtrl(IxbeZoMicronPin ir_tx_pin)
        {
            int data = ToIR_TxData(ir_tx_pin);
            if (data == 0)
            {
                return 0;
            }
            return data + 1;
        }
        
        static int ToIR_TxData(IxbeZoMicronPin ir_tx_pin)
        {
            if (ir_tx_pin == null)
            {
                return 0;
            }
            switch (ir_tx_pin.Port)
            {
                case MicronPort.PORTA: return 0x01e0;
                case MicronPort.PORTB: return 0x01e2;
                case MicronPort.PORTC: return 0x01e4;
                case MicronPort.PORTD: return 0x01e6;
                case MicronPort.PORTE: return 0x01e8;
            }
            // A port outside A to E gives 0xffff, which ToIR_TxCtrl then turns into 0x10000.
            return 0xffff;
        }
        
        /// <summary>
        /// Each ToPx_ helper passes a test for one pin setting, for one port, to
        /// Common.ToPx_BitEnable; the helpers differ only in which pin setting they check.
        /// </summary>
        static int ToPx_LS(MicronPort port, System.Collections.ObjectModel.ReadOnlyCollection<MicronPin> pins)
        {
            return Common.ToPx_BitEnable(port, pins, (IxbeZoMicronPin pin) => pin.LargeSink == OptionSwitch.On);
        }
        
        static int ToPx_PhEn(MicronPort port, System.Collections.ObjectModel.ReadOnlyCollection<MicronPin> pins)
        {
            return Common.ToPx_BitEnable(port, pins, (IxbeZoMicronPin pin) => pin.PullHigh == OptionSwitch.On);
        }
        
        static int ToPx_PhType(MicronPort port, System.Collections.ObjectModel.ReadOnlyCollection<MicronPin> pins)
        {
            return Common.ToPx_BitEnable(port, pins, (IxbeZoMicronPin pin) => pin.PullHighR == PullHighR.V20k); // => 對應上拉的位置為 1
        }
        
        static int ToPx_RegPH(MicronPort port, System.Collections.ObjectModel.ReadOnlyCollection<MicronPin> pins)
        {
            return Common.ToPx_BitEnable(port, pins, (IxbeZoMicronPin pin) => pin.RegisterPH == OptionSwitch.On);
        }
    
    }
}
