/*
 * Turns IR serial settings and pin assignments into named Nyasm definitions, which callers read
 * through Definitions. Collect gets the option service and the I/O pin info from the service
 * provider. It then runs seven helpers in a fixed order, and each one appends to one shared list,
 * so the call order sets the order of the definitions. The list is never cleared, so calling
 * Collect twice on one instance appends a second copy of every entry. Flag values use a
 * three-argument number expression, while pin masks, ports and the data-bit value go through
 * AsExpression.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Action;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors
{
    class IrDefinitionCollector : INyasmDefinitionProvider, INyasmContentProvider
    {
        /// <summary>
        /// Shared accumulator that every helper called from Collect fills; Definitions hands out
        /// this same list, not a copy.
        /// </summary>
        private List<INyasmDefinition> defs = new List<INyasmDefinition>();

        public IEnumerable<INyasmDefinition> Definitions
        {
            get { return defs; }
        }

        public void Collect(IServiceProvider provider)
        {
            IOptionService options = provider.GetService<IOptionService>();
            IProgramConfig cfg = provider.GetService<IProgramConfig>();
            INY45IoInfo iopins = provider.GetService<INY45IoInfo>();

            this.rxEn(options);
            this.txEn(options);
            this.carries(options);
            this.irBit(options);
            this.rxPin(iopins);
            this.txPin(iopins);
            this.crc(options);
        }
        /// <summary>
        /// IR_TxEn is 1 when the serial-device option equals IR.Tx or IR.RxTx, and 0 for any other
        /// value, including IR.Rx.
        /// </summary>
        private void txEn(IOptionService options)
        {
            this.defs.Add(new NyasmDefinition
            {
                Name = "IR_TxEn",
                Value = new NyasmNumberExpression((IR.Tx.Equals(options.GetValue(OptionId.SerialDevice)) || IR.RxTx.Equals(options.GetValue(OptionId.SerialDevice))) ? 1 : 0, 16, 4)
            });
        }
        private void rxEn(IOptionService options)
        {
            // Starts from the device option, where Rx or RxTx enables receive.
            bool rxFlag = IR.Rx.Equals(options.GetValue(OptionId.SerialDevice)) || IR.RxTx.Equals(options.GetValue(OptionId.SerialDevice));
            // Irda serial mode forces receive on even when the device is Tx or None, so device Tx
            // with mode Irda makes both IR_TxEn and IR_RxEn 1.
            if (options.IsOptionSet(OptionId.SerialMode))
            {
                if (SerialControlMode.Irda.Equals(options.GetValue(OptionId.SerialMode)))
                {
                    rxFlag = true;
                }
            }
            this.defs.Add(new NyasmDefinition
            {
                Name = "IR_RxEn",
                Value = rxFlag ? new NyasmNumberExpression(1, 16, 4) : new NyasmNumberExpression(0, 16, 4)
            });
        }

        /// <summary>
        /// IR_Carrier is 1 only when the option service's IrActive equals IrCarry.Ir.
        /// </summary>
        private void carries(IOptionService options)
        {
            this.defs.Add(new NyasmDefinition
            {
                Name = "IR_Carrier",
                Value = new NyasmNumberExpression(IrCarry.Ir.Equals(options.IrActive) ? 1 : 0, 16, 4)
            });
        }
        private void irBit(IOptionService options)
        {
            // Under Irda serial mode no D_IR_DataBit definition is emitted at all, rather than one
            // with value 0.
            if (options.IsOptionSet(OptionId.SerialMode) && SerialControlMode.Irda.Equals(options.GetValue(OptionId.SerialMode)))
            {
                return;
            }
            // Stays 0 when the IrBit option is unset or holds a value outside Bit2 to Bit5.
            int irbit = 0;
            if (options.IsOptionSet(OptionId.IrBit))
            {
                switch ((IrBit)options.GetValue(OptionId.IrBit))
                {
                    // Values step by 4, from Bit2 = 0x4 up to Bit5 = 0x10.
                    case IrBit.Bit2: irbit = 0x4; break;
                    case IrBit.Bit3: irbit = 0x8; break;
                    case IrBit.Bit4: irbit = 0xC; break;
                    case IrBit.Bit5: irbit = 0x10; break;
                }
            }
            this.defs.Add(new NyasmDefinition
            {
                Name = "D_IR_DataBit",
                Value = irbit.AsExpression()
            });
        }
        private void rxPin(INY45IoInfo iopins)
        {
            // Takes the first pin whose mode is InMartin or InSony; any later input pin is
            // ignored.
            Pin rxpin = iopins.Pins.FirstOrDefault(o => o.Mode == PinMode.InMartin || o.Mode == PinMode.InSony);
            // The mask is one shifted left by the pin's Feet, so Feet 3 gives 1 << 3 = 8; with no
            // matching pin both the mask and the port come out 0.
            this.defs.Add(new NyasmDefinition
            {
                Name = "C_IR_RXBIT",
                Value = rxpin == null ? 0.AsExpression() : (1 << rxpin.Feet).AsExpression()
            });
            this.defs.Add(new NyasmDefinition
            {
                Name = "P_IR_RxData",
                Value = rxpin == null ? 0.AsExpression() : rxpin.Port.AsExpression()
            });
        }
        private void txPin(INY45IoInfo iopins)
        {
            // Same scheme as rxPin, but for the first pin in Out mode.
            Pin txpin = iopins.Pins.FirstOrDefault(o => o.Mode == PinMode.Out);
            this.defs.Add(new NyasmDefinition
            {
                Name = "C_IR_TXBIT",
                Value = txpin == null ? 0.AsExpression() : (1 << txpin.Feet).AsExpression()
            });
            this.defs.Add(new NyasmDefinition
            {
                Name = "P_IR_TxData",
                Value = txpin == null ? 0.AsExpression() : txpin.Port.AsExpression()
            });
        }

        private void crc(IOptionService options)
        {
            // Enabled only when the CRC option is set and its value is not IrCrc.None.
            this.defs.Add(new NyasmDefinition
            {
                Name = "IR_CRC_En",
                Value = new NyasmNumberExpression(options.IsOptionSet(OptionId.IrCrcMode) && IrCrc.None != (IrCrc)options.GetValue(OptionId.IrCrcMode) ? 1 : 0, 16, 4)
            });
            // D_IR_CRC_Bit is always emitted: 2, 4 or 8 for Bit5, Bit6 or Bit7, and 0 for every
            // other value, so IrCrc.None gives 0 for both IR_CRC_En and D_IR_CRC_Bit.
            switch ((IrCrc)options.GetValue(OptionId.IrCrcMode))
            {
                case IrCrc.Bit5:
                    this.defs.Add(new NyasmDefinition
                    {
                        Name = "D_IR_CRC_Bit",
                        Value = new NyasmNumberExpression(2, 16, 4)
                    });
                    break;
                case IrCrc.Bit6:
                    this.defs.Add(new NyasmDefinition
                    {
                        Name = "D_IR_CRC_Bit",
                        Value = new NyasmNumberExpression(4, 16, 4)
                    });
                    break;
                case IrCrc.Bit7:
                    this.defs.Add(new NyasmDefinition
                    {
                        Name = "D_IR_CRC_Bit",
                        Value = new NyasmNumberExpression(8, 16, 4)
                    });
                    break;
                default:
                    this.defs.Add(new NyasmDefinition
                    {
                        Name = "D_IR_CRC_Bit",
                        Value = new NyasmNumberExpression(0, 16, 4)
                    });
                    break;

            }
        }

    }
}
