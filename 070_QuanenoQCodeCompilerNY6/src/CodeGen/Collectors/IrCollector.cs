/*
 * Turns the IR and serial-control options, the pin assignments, the IR receive service paths and
 * the foreground path table into named assembler definitions. Collect runs three steps in a fixed
 * order, and each step appends to the one shared defs list that Definitions exposes. The options
 * step sets the IR enable flags, the data-bit and CRC codes, and the receive-pin constants. The
 * receive step records how many receive paths there are and the range of their ids, and the last
 * step flags whether a foreground receive handler exists. Calling Collect twice on one instance
 * appends a second set of the same names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6;
using Quaneno.QCode.Compiler.NY6.IOPinMappings;
using Quaneno.QCode.Compiler.NY6.Services;
using IR = Quaneno.QCode.IR;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY6.CodeGen.Collectors
{
    class IrCollector : INyasmDefinitionProvider, INyasmContentProvider
    {
        /// <summary>
        /// Returns the live list itself, so a reader sees every definition added so far, in the
        /// order it was added.
        /// </summary>
        public IEnumerable<INyasmDefinition> Definitions { get { return defs; } }

        public void Collect(IServiceProvider provider)
        {
            collectOptions(provider);

            collectIrReceive(provider);

            collectIrRxPath(provider);
        }

        /// <summary>
        /// This is the shared accumulator for all three collect steps, and nothing ever clears it.
        /// </summary>
        List<INyasmDefinition> defs = new List<INyasmDefinition>();
        void collectOptions(IServiceProvider provider)
        {
            var options = provider.GetService<IOptionService>();
            var ioinfo = provider.GetService<INY6IoInfo>();

            // The CMD_Rx serial mode counts as an IR mode here. It turns on both IR and IR_RxEn,
            // forces 44-bit frames and lets an IrTx pin act as the receive pin.
            bool isRegulatorOutMode = SerialControlMode.CMD_Rx.Equals(
                options.GetValue(OptionId.SerialControlMode));

            IR irType = IR.IR_NONE;
            if (options.IsOptionSet(OptionId.IR))
            {
                irType = (IR)options.GetValue(OptionId.IR);
            }

            // IR_TxEn is set only for the two combined RX_TX types. For example, IR_RX_TX with
            // CMD_Rx off enables IR and IR_TxEn but leaves IR_RxEn disabled.
            bool irTxMode = irType != IR.IR_NONE || isRegulatorOutMode;
            bool irTxMix = irType == IR.IR_RX_TX || irType == IR.IR_RX_TX_Independent;
            bool irRxMode = irType == IR.IR_RX || irType == IR.IR_RX_TX_Independent || isRegulatorOutMode;

            // CMD_Rx overrides any IrBit option. Otherwise the option is used when it is set, and
            // Bit28 when it is not.
            IrBit irBitLength = IrBit.Bit28; // Default value
            if (isRegulatorOutMode)
            {
                irBitLength = IrBit.Bit44;
            }
            else if(options.IsOptionSet(OptionId.IrBit))
            {                
                irBitLength = (IrBit)options.GetValue(OptionId.IrBit);
            }

            // The carrier flag is 1 only when IrCarry is set to With40KHzCarry, and 0 when the
            // option is unset or has any other value.
            bool irCarrierMode= false;
            if (options.IsOptionSet(OptionId.IrCarry))
            {
                irCarrierMode = (IrCarry)options.GetValue(OptionId.IrCarry) == IrCarry.With40KHzCarry;
            }

            IrCrc irCheckCode = IrCrc.Crc0;
            if (options.IsOptionSet(OptionId.IrCheckCode))
            {
                irCheckCode = (IrCrc)options.GetValue(OptionId.IrCheckCode);
            }

            defs.Add(new NyasmDefinition()
            {
                Name = "IR",
                Value = 
                    irTxMode ? FirmwareApi.Enable : FirmwareApi.Disable,
            });
            defs.Add(new NyasmDefinition()
            {
                Name = "IR_TxEn",
                Value = 
                    irTxMix ? FirmwareApi.Enable : FirmwareApi.Disable,
            });
            defs.Add(new NyasmDefinition()
            {
                Name = "IR_RxEn",
                Value = 
                    irRxMode ? FirmwareApi.Enable : FirmwareApi.Disable,
            });
            defs.Add(new NyasmDefinition()
            {
                Name = "IR_Carrier",
                Value = 
                    irCarrierMode ? CodegenHelper.AsExpression(1) : CodegenHelper.AsExpression(0),
            });

            // The codes are Bit28→4, Bit36→8, Bit40→12 and Bit44→16. A value outside these cases
            // adds no D_IR_DataBit definition at all.
            switch (irBitLength)
            {
                case IrBit.Bit28: defs.Add(new NyasmDefinition() {Name = "D_IR_DataBit",Value = CodegenHelper.AsExpression(4)}); break;
                case IrBit.Bit36: defs.Add(new NyasmDefinition() {Name = "D_IR_DataBit",Value = CodegenHelper.AsExpression(8)}); break;
                case IrBit.Bit40: defs.Add(new NyasmDefinition() {Name = "D_IR_DataBit",Value = CodegenHelper.AsExpression(12)}); break;
                case IrBit.Bit44: defs.Add(new NyasmDefinition() {Name = "D_IR_DataBit",Value = CodegenHelper.AsExpression(16)}); break;
            }

            // The codes are Crc0→0, Crc1→2, Crc2→4 and Crc3→8. Any other value emits no IR_CRC.
            switch (irCheckCode)
            {
                case IrCrc.Crc0: defs.Add(new NyasmDefinition() { Name = "IR_CRC", Value = CodegenHelper.AsExpression(0) }); break;
                case IrCrc.Crc1: defs.Add(new NyasmDefinition() { Name = "IR_CRC", Value = CodegenHelper.AsExpression(2) }); break;
                case IrCrc.Crc2: defs.Add(new NyasmDefinition() { Name = "IR_CRC", Value = CodegenHelper.AsExpression(4) }); break;
                case IrCrc.Crc3: defs.Add(new NyasmDefinition() { Name = "IR_CRC", Value = CodegenHelper.AsExpression(8) }); break;
            }

            // No break in the loop, so the last matching pin in Pins wins.
            Pin pinIrRx = null;

            foreach (var pin in ioinfo.Pins)
            {
                if (pin.Mode == PinMode.IrRx)
                    pinIrRx = pin;
                else if (isRegulatorOutMode && pin.Mode == PinMode.IrTx)
                    pinIrRx = pin;
            }

            if (pinIrRx != null)
            {
                // The mask has the pin's bit set within its port. For example, Feet 3 gives 1 << 3
                // = 8.
                defs.Add(new NyasmDefinition()
                {
                    Name = "C_IR_Rx",
                    Value = CodegenHelper.AsExpression(1 << pinIrRx.Feet)
                });
                // Control and data registers alternate per port. Port 0 gives control 21 and data
                // 20, and port 1 gives 23 and 22.
                defs.Add(new NyasmDefinition()
                {
                    Name = "P_IR_RxCtrl",
                    Value = CodegenHelper.AsExpression(21 + 2 * (int)pinIrRx.Port)
                });
                defs.Add(new NyasmDefinition()
                {
                    Name = "P_IR_RxData",
                    Value = CodegenHelper.AsExpression(20 + 2 * (int)pinIrRx.Port)
                });
            }
            else
            {
                // With no receive pin, all three constants are still defined, as 0.
                defs.Add(new NyasmDefinition()
                {
                    Name = "C_IR_Rx",
                    Value = CodegenHelper.AsExpression(0)
                });
                defs.Add(new NyasmDefinition()
                {
                    Name = "P_IR_RxCtrl",
                    Value = CodegenHelper.AsExpression(0)
                });
                defs.Add(new NyasmDefinition()
                {
                    Name = "P_IR_RxData",
                    Value = CodegenHelper.AsExpression(0)
                });
            }
        }

        /// <summary>
        /// Paths is enumerated twice, once to find the id range and once by Count().
        /// </summary>
        void collectIrReceive(IServiceProvider provider)
        {
            var irreceive = provider.GetService<IIrReceivePathService>();

            // The sentinels mean no path has been seen yet. If Paths is empty, the count, minimum
            // and maximum all come out as 0.
            int maxIrServicePath = -1;
            int minIrServicePath = int.MaxValue;
            int count = 0;

            foreach (var p in irreceive.Paths)
            {
                if (p.Id > maxIrServicePath)
                {
                    maxIrServicePath = p.Id;
                }

                if (p.Id < minIrServicePath)
                {
                    minIrServicePath = p.Id;
                }
            }

            count = irreceive.Paths.Count();

            defs.Add(new NyasmDefinition()
            {
                Name = "D_QC_IrSrvCnt",
                Value = CodegenHelper.AsExpression(count)
            });

            defs.Add(new NyasmDefinition()
            {
                Name = "D_QC_IrMinCode",
                Value = CodegenHelper.AsExpression(minIrServicePath == int.MaxValue ? 0 : minIrServicePath)
            });

            defs.Add(new NyasmDefinition()
            {
                Name = "D_QC_IrMaxCode",
                Value = CodegenHelper.AsExpression(maxIrServicePath == -1 ? 0 : maxIrServicePath)
            });
        }

        void collectIrRxPath(IServiceProvider provider)
        {
            var pathService = provider.GetService<IPathService>();
            var options = provider.GetService<IOptionService>();

            bool hasIrReceivePath = false;
            // Unlike collectOptions, the IR option is read only when it is set, and it counts as
            // no IR when it is not.
            if (options.IsOptionSet(OptionId.IR))
            {
               hasIrReceivePath = !IR.IR_NONE.Equals((IR)options.GetValue(OptionId.IR));
            }

            bool isCsRegance = false;
            // The serial mode is read only when that option is set.
            if (options.IsOptionSet(OptionId.SerialControlMode))
            {
                isCsRegance = SerialControlMode.CMD_Rx
                    .Equals(options.GetValue(OptionId.SerialControlMode));
            }

            // && binds tighter than ||. The flag is set when an IR type is chosen and a foreground
            // "ir_rx" path exists, or when CMD_Rx is on and a foreground "sc_rx" path exists.
            var hasIrRxPath = hasIrReceivePath && pathService.Exists("ir_rx", ThreadType.FG)
                              || isCsRegance && pathService.Exists("sc_rx", ThreadType.FG);

            defs.Add(new NyasmDefinition()
            {
                Name = "QC_IrRxUsed",
                Value = hasIrRxPath ? FirmwareApi.Enable : FirmwareApi.Disable,
            });
        }
    }
}
