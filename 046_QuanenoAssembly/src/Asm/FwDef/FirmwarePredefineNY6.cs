/*
 * Builds the lower-cased option name and value list for the NY6 family from a configuration file's
 * mask ROM, following the same pattern as the NY4Q builder but over ports PA through PF. Beyond
 * NY4Q, it adds a constant-sink entry per port, comparator entries and an SPI power flag, and it
 * computes the address width with its own ToAddrBit. The IR and comparator data, control and bit
 * values are fixed constants, so the IR_TX and CMP_SE pins affect only the two enable flags. Each
 * port's PhType comes from a single mask-wide resistor setting, not from individual pins.
 */
using Quaneno.Configure.Core;
using Quaneno.Core;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Quaneno.Assembly.Asm.FwDef
{
    static class FirmwarePredefineNY6
    {
        /// <summary>
        /// 對應 NY6 的 OTPTDP (N32WL018,N32WL020,N32WL050,N32WL005)
        /// </summary>
        public static List<KeyValuePair<string, int>> CreateNY6OptionDefine(IConfigureFile configFile)
        {
            // Any mask that is not an NY6MaskRom yields null, not an empty list.
            var mask = configFile.ToMaskRom() as NY6MaskRom;
            if (mask == null)
            {
                return null;
            }  

            // Only whether these pins exist is used below; their ports are never read.
            NY6MicronPin ir_tx_pin  = Common.SelectPin<NY6MicronPin>(
                mask.Pins, pin => pin.Type == MicronPinType.IR_TX);

            NY6MicronPin cmp_se_pin = Common.SelectPin<NY6MicronPin>(
                mask.Pins, pin => pin.Type == MicronPinType.CMP_SE);

            var defines = new List<KeyValuePair<string, int>>();

            AddTo(defines, "OPT_VDD", mask.VddVoltage == Quaneno.Core.VddVoltage.v30 ? 30 : 45);
            AddTo(defines, "OPT_PWM_Current", mask.PwmCurrent.ToPwmCurrent());

            AddTo(defines, "OPT_IR_En", ir_tx_pin == null ? 0 : 1);
            // Unlike NY4Q, data and control are fixed at 20 and 21 and TxBit at 4, whatever port
            // the IR pin is on.
            AddTo(defines, "OPT_IR_TxData", 20);
            AddTo(defines, "OPT_IR_TxCtrl", 21);
            AddTo(defines, "OPT_IR_TxBit", 4);
            AddTo(defines, "OPT_IR_Carrier", mask.IrCarry == IrCarry.Value1 ? 1 : 0);

            AddTo(defines, "OPT_PA_RegPH", ToPx_RegPH(MicronPort.PA, mask.Pins));
            AddTo(defines, "OPT_PB_RegPH", ToPx_RegPH(MicronPort.PB, mask.Pins));
            AddTo(defines, "OPT_PC_RegPH", ToPx_RegPH(MicronPort.PC, mask.Pins));
            AddTo(defines, "OPT_PD_RegPH", ToPx_RegPH(MicronPort.PD, mask.Pins));
            AddTo(defines, "OPT_PE_RegPH", ToPx_RegPH(MicronPort.PE, mask.Pins));
            AddTo(defines, "OPT_PF_RegPH", ToPx_RegPH(MicronPort.PF, mask.Pins));
             
            AddTo(defines, "OPT_PA_PhEn", ToPx_PhEn(MicronPort.PA, mask.Pins));
            AddTo(defines, "OPT_PB_PhEn", ToPx_PhEn(MicronPort.PB, mask.Pins));
            AddTo(defines, "OPT_PC_PhEn", ToPx_PhEn(MicronPort.PC, mask.Pins));
            AddTo(defines, "OPT_PD_PhEn", ToPx_PhEn(MicronPort.PD, mask.Pins));
            AddTo(defines, "OPT_PE_PhEn", ToPx_PhEn(MicronPort.PE, mask.Pins));
            AddTo(defines, "OPT_PF_PhEn", ToPx_PhEn(MicronPort.PF, mask.Pins));

            // All six ports get the same value from the mask-wide resistor setting: 15 for
            // circa1K5, otherwise 0.
            AddTo(defines, "OPT_PA_PhType", mask.PullHightResistor == PullHighR.circa1K5 ? 15 : 0);
            AddTo(defines, "OPT_PB_PhType", mask.PullHightResistor == PullHighR.circa1K5 ? 15 : 0);
            AddTo(defines, "OPT_PC_PhType", mask.PullHightResistor == PullHighR.circa1K5 ? 15 : 0);
            AddTo(defines, "OPT_PD_PhType", mask.PullHightResistor == PullHighR.circa1K5 ? 15 : 0);
            AddTo(defines, "OPT_PE_PhType", mask.PullHightResistor == PullHighR.circa1K5 ? 15 : 0);
            AddTo(defines, "OPT_PF_PhType", mask.PullHightResistor == PullHighR.circa1K5 ? 15 : 0);

            // CS entries reflect each pin's ConstantSink switch.
            AddTo(defines, "OPT_PA_CS", ToPx_CS(MicronPort.PA, mask.Pins));
            AddTo(defines, "OPT_PB_CS", ToPx_CS(MicronPort.PB, mask.Pins));
            AddTo(defines, "OPT_PC_CS", ToPx_CS(MicronPort.PC, mask.Pins));
            AddTo(defines, "OPT_PD_CS", ToPx_CS(MicronPort.PD, mask.Pins));
            AddTo(defines, "OPT_PE_CS", ToPx_CS(MicronPort.PE, mask.Pins));
            AddTo(defines, "OPT_PF_CS", ToPx_CS(MicronPort.PF, mask.Pins));

            AddTo(defines, "OPT_PA_LS", ToPx_LS(MicronPort.PA, mask.Pins));
            AddTo(defines, "OPT_PB_LS", ToPx_LS(MicronPort.PB, mask.Pins));
            AddTo(defines, "OPT_PC_LS", ToPx_LS(MicronPort.PC, mask.Pins));
            AddTo(defines, "OPT_PD_LS", ToPx_LS(MicronPort.PD, mask.Pins));
            AddTo(defines, "OPT_PE_LS", ToPx_LS(MicronPort.PE, mask.Pins));
            AddTo(defines, "OPT_PF_LS", ToPx_LS(MicronPort.PF, mask.Pins));

            // Comparator data and control reuse the constants 20 and 21 used for IR; only CMP_En
            // depends on a CMP_SE pin being present.
            AddTo(defines, "OPT_CMP_En", cmp_se_pin == null ? 0 : 1);
            AddTo(defines, "OPT_CMP_Data", 20);
            AddTo(defines, "OPT_CMP_Ctrl", 21);
            AddTo(defines, "OPT_CMP_RefBit", 2);
            AddTo(defines, "OPT_CMP_SenBit", 1);

            // This flag is inverted: SpiSupplyVdd set to Enable gives 0, and any other value gives
            // 1.
            AddTo(defines, "OPT_PB_Power", mask.SpiSupplyVdd == OptionSwitch.Enable ? 0 : 1);
            AddTo(defines, "OPT_PortEnable", mask.Pins.ToPortEnable());
            // Uses this class's series-based ToAddrBit, not the ROM-size helper used by NY4Q.
            AddTo(defines, "OPT_AddressBit", ToAddrBit(mask));
            AddTo(defines, "OPT_Body", mask.Id.ToString().ToIcBody());
            AddTo(defines, "OPT_Series", mask.Id.ToString().ToIcSeries());

            return defines;
        }

        /// <summary>
        /// Chooses the address width from the chip series: NY6M5x gives 21 and every other series
        /// gives 18. The mask must be non-null, because Series is read directly.
        /// </summary>
        public static int ToAddrBit(NY6MaskRom mask)
        {
            if (mask.Series == ChipSeries.NY6M5x)
            {
                return 21;
            }

            return 18;
        }

        private static void AddTo(List<KeyValuePair<string, int>> table, string key, int value)
        {
            // Keys are lower-cased, so "OPT_PF_CS" becomes "opt_pf_cs"; duplicate keys are not
            // checked.
            table.Add(new KeyValuePair<string, int>(key.ToLower(), value));
        }

        /// <summary>
        /// Same derivation as NY4Q: no pin gives 0, otherwise the data value plus 1, so PE gives
        /// 488 -&gt; 489.
        /// </summary>
        private static int ToIR_TxCtrl(NY6MicronPin ir_tx_pin)
        {
            int data = ToIR_TxData(ir_tx_pin);
            if (data == 0)
            {
                return 0;
            }
            return data + 1;
        }

        /// <summary>
        /// A null pin gives 0. PA to PE map to 480 through 488 in steps of 2, and any other port,
        /// PF included, gives 0xffff.
        /// </summary>
        private static int ToIR_TxData(NY6MicronPin ir_tx_pin)
        {
            if (ir_tx_pin == null)
            {
                return 0;
            }

            switch (ir_tx_pin.Port)
            {
                case MicronPort.PA: return 480;
                case MicronPort.PB: return 482;
                case MicronPort.PC: return 484;
                case MicronPort.PD: return 486;
                case MicronPort.PE: return 488;
                default: return 0xffff;
            }
        }

        private static int ToPx_CS(MicronPort port, 
            ReadOnlyCollection<MicronPin> pins)
        {
            // Selects pins with ConstantSink enabled for the given port.
            return Common.ToPx_BitEnable<NY6MicronPin>(port, pins, 
                pin => pin.ConstantSink == OptionSwitch.Enable);
        }

        private static int ToPx_LS(MicronPort port,
            ReadOnlyCollection<MicronPin> pins)
        {
            // Selects pins with LargeSink enabled for the given port.
            return Common.ToPx_BitEnable<NY6MicronPin>(port, pins,
                pin => pin.LargeSink == OptionSwitch.Enable);
        }

        private static int ToPx_PhEn(MicronPort port,
            ReadOnlyCollection<MicronPin> pins)
        {
            // Selects pins with the PullHigh switch enabled for the given port.
            return Common.ToPx_BitEnable<NY6MicronPin>(port, pins,
                pin => pin.PullHigh == OptionSwitch.Enable);
        }

        private static int ToPx_RegPH(MicronPort port,
            ReadOnlyCollection<MicronPin> pins)
        {
            // Selects pins with RegisterPH enabled for the given port.
            return Common.ToPx_BitEnable<NY6MicronPin>(port, pins,
                pin => pin.RegisterPH == OptionSwitch.Enable);
        }
    }
}
