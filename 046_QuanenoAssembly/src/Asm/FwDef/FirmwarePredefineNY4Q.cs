/*
 * Turns a configuration file's mask ROM into an ordered list of lower-cased option names and
 * integer values for the NY4Q family. CreateNY4QOptionDefine casts the mask and finds the IR
 * transmit pin. It then appends entries in a fixed order: supply and PWM settings, IR settings,
 * four pin attributes for each of ports PA to PE, and clock, port enable, address width, body and
 * series. The per-port values come from small helpers that each pass a pin predicate to
 * Common.ToPx_BitEnable, while the IR data and control values come from the IR pin's port.
 */
using Quaneno.Configure.Core;
using Quaneno.Core;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Quaneno.Assembly.Asm.FwDef
{
    static class FirmwarePredefineNY4Q
    {
        /// <summary>
        /// 對應 NY4Q 的 OTPTDP_NT 與 OTPTDP_NT 
        /// (N32WL512, N32WL010, N32WL510, N32WL007)
        /// </summary>
        public static List<KeyValuePair<string, int>> CreateNY4QOptionDefine(IConfigureFile configFile)
        {
            // Only an IxbeZoVirtualMaskRom can be mapped here; any other mask type yields null
            // rather than an empty list, so callers must check for null before use.
            var mask = configFile.ToMaskRom() as IxbeZoVirtualMaskRom;
            if (mask == null)
            {
                return null;
            }

            // The IR_TX pin, or null, decides the IR entries below: null gives an IR enable of 0
            // and data and control values of 0.
            IxbeZoVirtualMicronPin ir_tx_pin = Common.SelectPin<IxbeZoVirtualMicronPin>(
                mask.Pins, pin => pin.Type == MicronPinType.IR_TX);

            var defines = new List<KeyValuePair<string, int>>();

            // Only v30 maps to 30; every other VddVoltage value yields 45.
            AddTo(defines, "OPT_VDD", mask.VddVoltage == Quaneno.Core.VddVoltage.v30 ? 30 : 45);
            AddTo(defines, "OPT_PWM_Current", mask.PwmCurrent.ToPwmCurrent());
            AddTo(defines, "OPT_PWM_SndQlty", mask.PwmHighQuality == OptionSwitch.Enable ? 1 : 0);

            AddTo(defines, "OPT_IR_En", ir_tx_pin == null ? 0 : 1);

            // Data and control come from the same pin, so they stay one apart: a pin on PB gives
            // 482 and 483, and no pin gives 0 and 0.
            AddTo(defines, "OPT_IR_TxData", ToIR_TxData(ir_tx_pin));
            AddTo(defines, "OPT_IR_TxCtrl", ToIR_TxCtrl(ir_tx_pin));
            // The bit value is fixed at 1, whichever port carries the IR pin.
            AddTo(defines, "OPT_IR_TxBit", 1);
            AddTo(defines, "OPT_IR_Carrier", mask.IrCarry == IrCarry.Value1 ? 1 : 0);

            // Each attribute row covers ports PA through PE only; this family emits no PF entries.
            AddTo(defines, "OPT_PA_RegPH", ToPx_RegPH(MicronPort.PA, mask.Pins));
            AddTo(defines, "OPT_PB_RegPH", ToPx_RegPH(MicronPort.PB, mask.Pins));
            AddTo(defines, "OPT_PC_RegPH", ToPx_RegPH(MicronPort.PC, mask.Pins));
            AddTo(defines, "OPT_PD_RegPH", ToPx_RegPH(MicronPort.PD, mask.Pins));
            AddTo(defines, "OPT_PE_RegPH", ToPx_RegPH(MicronPort.PE, mask.Pins));

            AddTo(defines, "OPT_PA_PhEn", ToPx_PhEn(MicronPort.PA, mask.Pins));
            AddTo(defines, "OPT_PB_PhEn", ToPx_PhEn(MicronPort.PB, mask.Pins));
            AddTo(defines, "OPT_PC_PhEn", ToPx_PhEn(MicronPort.PC, mask.Pins));
            AddTo(defines, "OPT_PD_PhEn", ToPx_PhEn(MicronPort.PD, mask.Pins));
            AddTo(defines, "OPT_PE_PhEn", ToPx_PhEn(MicronPort.PE, mask.Pins));

            // PhType is decided by each pin's PullHighR being circa1K5, not by its PullHigh
            // switch.
            AddTo(defines, "OPT_PA_PhType", ToPx_PhType(MicronPort.PA, mask.Pins));
            AddTo(defines, "OPT_PB_PhType", ToPx_PhType(MicronPort.PB, mask.Pins));
            AddTo(defines, "OPT_PC_PhType", ToPx_PhType(MicronPort.PC, mask.Pins));
            AddTo(defines, "OPT_PD_PhType", ToPx_PhType(MicronPort.PD, mask.Pins));
            AddTo(defines, "OPT_PE_PhType", ToPx_PhType(MicronPort.PE, mask.Pins));

            AddTo(defines, "OPT_PA_LS", ToPx_LS(MicronPort.PA, mask.Pins));
            AddTo(defines, "OPT_PB_LS", ToPx_LS(MicronPort.PB, mask.Pins));
            AddTo(defines, "OPT_PC_LS", ToPx_LS(MicronPort.PC, mask.Pins));
            AddTo(defines, "OPT_PD_LS", ToPx_LS(MicronPort.PD, mask.Pins));
            AddTo(defines, "OPT_PE_LS", ToPx_LS(MicronPort.PE, mask.Pins));

            AddTo(defines, "OPT_CLK", mask.SystemClock.ToClk());
            AddTo(defines, "OPT_PortEnable", mask.Pins.ToPortEnable());
            // The address width is taken from the NY5Q helper, using the ROM size in words.
            AddTo(defines, "OPT_AddressBit", FirmwarePredefineNY5Q.ToAddrBit(mask.RomSizeInWord));
            // Body and series are both derived from the string form of mask.Id.
            AddTo(defines, "OPT_Body", mask.Id.ToString().ToIcBody());
            AddTo(defines, "OPT_Series", mask.Id.ToString().ToIcSeries());

            // The list order follows the AddTo call order above.
            return defines;
        }

        /// <summary>
        /// Lower-cases every key, so "OPT_IR_En" is stored as "opt_ir_en"; a repeated key is
        /// appended again rather than replacing the earlier entry.
        /// </summary>
        private static void AddTo(List<KeyValuePair<string, int>> table, string key, int value)
        {
            table.Add(new KeyValuePair<string, int>(key.ToLower(), value));
        }

        /// <summary>
        /// Returns the value after the IR data value. No pin gives 0; otherwise the result is data
        /// + 1, so PD gives 486 -&gt; 487 and an unmatched port gives 0xffff -&gt; 0x10000. The
        /// switch in ToIR_TxData never returns 0, so the zero branch is reached only for a null
        /// pin.
        /// </summary>
        private static int ToIR_TxCtrl(IxbeZoVirtualMicronPin ir_tx_pin)
        {
            int data = ToIR_TxData(ir_tx_pin);
            if (data == 0)
            {
                return 0;
            }
            return data + 1;
        }

        /// <summary>
        /// Maps the pin's port to an even value, stepping by 2 from 480 (PA) to 488 (PE). A null
        /// pin gives 0 and any other port gives 0xffff.
        /// </summary>
        private static int ToIR_TxData(IxbeZoVirtualMicronPin ir_tx_pin)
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

        private static int ToPx_LS(MicronPort port,
            ReadOnlyCollection<MicronPin> pins)
        {
            // Selects pins with LargeSink enabled for the given port.
            return Common.ToPx_BitEnable<IxbeZoVirtualMicronPin>(port, pins,
                pin => pin.LargeSink == OptionSwitch.Enable);
        }

        private static int ToPx_PhEn(MicronPort port,
            ReadOnlyCollection<MicronPin> pins)
        {
            // Selects pins with the PullHigh switch enabled for the given port.
            return Common.ToPx_BitEnable<IxbeZoVirtualMicronPin>(port, pins,
                pin => pin.PullHigh == OptionSwitch.Enable);
        }

        private static int ToPx_PhType(MicronPort port,
            ReadOnlyCollection<MicronPin> pins)
        {
            // Selects pins whose pull-high resistor is circa1K5 for the given port.
            return Common.ToPx_BitEnable<IxbeZoVirtualMicronPin>(port, pins,
                pin => pin.PullHighR == PullHighR.circa1K5);
        }

        private static int ToPx_RegPH(MicronPort port,
            ReadOnlyCollection<MicronPin> pins)
        {
            // Selects pins with RegisterPH enabled for the given port.
            return Common.ToPx_BitEnable<IxbeZoVirtualMicronPin>(port, pins,
                pin => pin.RegisterPH == OptionSwitch.Enable);
        }
    }
}
