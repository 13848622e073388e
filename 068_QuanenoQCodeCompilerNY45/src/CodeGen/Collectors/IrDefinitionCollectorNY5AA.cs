/*
 * Builds the IR definitions for the NY5AA variant from the legacy program model, the option
 * service and the pin table, all inside one Collect method that appends to a shared list exposed
 * by Definitions. Unlike the sibling collector, it emits value-less marker definitions for enabled
 * functions. It also leaves some names out entirely, rather than writing 0, when a setting does
 * not match. The device and bit settings come from the program's own options, while carrier and
 * frequency come from the option service. The list is never cleared, so a second Collect appends
 * duplicates.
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
    class IrDefinitionCollectorNY5AA : INyasmDefinitionProvider, INyasmContentProvider
    {
        /// <summary>
        /// Shared list behind Definitions, returned directly rather than copied.
        /// </summary>
        private List<INyasmDefinition> defs = new List<INyasmDefinition>();

        public IEnumerable<INyasmDefinition> Definitions
        {
            get { return defs; }
        }

        public void Collect(IServiceProvider provider)
        {
            IOptionService options = provider.GetService<IOptionService>();
            QCodeProgramOld prg = provider.GetService<QCodeProgramOld>();

            // IR_TX_Function has no Value and marks that at least one of the foreground or two
            // background parts transmits IR; the three per-part markers follow below.
            if (prg.hasFgIrTx || prg.hasBg1IrTx || prg.hasBg2IrTx)
            {
                this.defs.Add(new NyasmDefinition
                {
                    Name = "IR_TX_Function"
                });
            }

            // Falls back to IR.None when the device option is unset, which keeps IR_Mode at 0 and
            // skips the RX_ register names.
            IR device = IR.None;
            if (prg.Option.IsOptionSet(OptionId.SerialDevice))
            {
                device = (IR)prg.Option.GetValue(OptionId.SerialDevice);
            }

            IrBit defBit = (IrBit)prg.Option.GetValue(OptionId.IrBit);
            // Irda control mode also enables IR_RX_Function when no receive device is set, but it
            // does not set the receive bit of IR_Mode or emit the RX_ register names below.
            if (IR.Rx.Equals(device) || IR.RxTx.Equals(device) || SerialControlMode.Irda.Equals(prg.Option.SerialControlMode))
            {
                this.defs.Add(new NyasmDefinition
                {
                    Name = "IR_RX_Function"
                });
            }
            if (prg.hasFgIrTx)
            {
                this.defs.Add(new NyasmDefinition
                {
                    Name = "FG_IR_TX_Function"
                });
            }
            if (prg.hasBg1IrTx)
            {
                this.defs.Add(new NyasmDefinition
                {
                    Name = "BG1_IR_TX_Function"
                });
            }
            if (prg.hasBg2IrTx)
            {
                this.defs.Add(new NyasmDefinition
                {
                    Name = "BG2_IR_TX_Function"
                });
            }

            // Receive sets bit 0x2 and transmit sets bit 0x1, so Rx gives 2, Tx gives 1 and RxTx
            // gives 3.
            int rxtx = 0;
            if (IR.Rx == device || IR.RxTx == device)
            {
                rxtx |= 0x2;
            }
            if (IR.Tx == device || IR.RxTx == device)
            {
                rxtx |= 0x1;
            }

            this.defs.Add(new NyasmDefinition
            {
                Name = "IR_Mode",
                Value = new NyasmNumberExpression(rxtx, 16, 4)
            });

            this.defs.Add(new NyasmDefinition
            {
                Name = "IR_Carry",
                Value = new NyasmNumberExpression(IrCarry.Ir.Equals(options.IrActive) ? 1 : 0, 16, 4)
            });
            // Only Bit2 to Bit5 produce IR_Bit, stepping by 4 from 0x4 to 0x10; any other value
            // adds no IR_Bit definition.
            switch (defBit)
            {
                case IrBit.Bit2:
                    this.defs.Add(new NyasmDefinition
                    {
                        Name = "IR_Bit",
                        Value = new NyasmNumberExpression(0x4, 16, 4)
                    }); break;
                case IrBit.Bit3:
                    this.defs.Add(new NyasmDefinition
                    {
                        Name = "IR_Bit",
                        Value = new NyasmNumberExpression(0x8, 16, 4)
                    }); break;
                case IrBit.Bit4:
                    this.defs.Add(new NyasmDefinition
                    {
                        Name = "IR_Bit",
                        Value = new NyasmNumberExpression(0xC, 16, 4)
                    }); break;
                case IrBit.Bit5:
                    this.defs.Add(new NyasmDefinition
                    {
                        Name = "IR_Bit",
                        Value = new NyasmNumberExpression(0x10, 16, 4)
                    }); break;
            }

            // 38k maps to 0, 33k to 1 and 32k to 2; any other frequency leaves IR_FREQ undefined.
            if (IrFreq.Int38k.Equals(options.GetValue(OptionId.IrFreq)))
            {
                this.defs.Add(new NyasmDefinition
                {
                    Name = "IR_FREQ",
                    Value = new NyasmNumberExpression(0, 16, 4)
                });
            }
            else if (IrFreq.Int33k.Equals(options.GetValue(OptionId.IrFreq)))
            {
                this.defs.Add(new NyasmDefinition
                {
                    Name = "IR_FREQ",
                    Value = new NyasmNumberExpression(1, 16, 4)
                });
            }
            else if (IrFreq.Int32k.Equals(options.GetValue(OptionId.IrFreq)))
            {
                this.defs.Add(new NyasmDefinition
                {
                    Name = "IR_FREQ",
                    Value = new NyasmNumberExpression(2, 16, 4)
                });
            }

            INY45IoInfo iopins = provider.GetService<INY45IoInfo>();
            // Takes only the first Out pin and the first InMartin pin; unlike the sibling
            // collector, InSony pins are not used as receive pins.
            Pin txPin = iopins.Pins.FirstOrDefault(o => o.Mode == PinMode.Out);
            Pin rxPin = iopins.Pins.FirstOrDefault(o => o.Mode == PinMode.InMartin);

            // Without a matching pin, none of that pin's three definitions is emitted.
            if (null != rxPin)
            {
                // Rx_Pin names the port by its enum text, while IR_Rx_Port carries the same port
                // as its integer value.
                this.defs.Add(new NyasmDefinition
                {
                    Name = "Rx_Pin",
                    Value = new NyasmIdentifierExpression(rxPin.Port.ToString())
                });

                // The mask is 1 shifted left by Feet, so Feet 2 gives 4; it is built with 2 as the
                // second argument, where the other numbers here use 16.
                this.defs.Add(new NyasmDefinition
                {
                    Name = "IR_RX",
                    Value = new NyasmNumberExpression(1 << rxPin.Feet, 2, 4)
                });

                // Subtracting 0x0 leaves the enum's integer value unchanged.
                int port = (int)rxPin.Port - 0x0;
                this.defs.Add(new NyasmDefinition
                {
                    Name = "IR_Rx_Port",
                    Value = new NyasmNumberExpression(port, 16, 4)
                });
            }

            if (null != txPin)
            {
                this.defs.Add(new NyasmDefinition
                {
                    Name = "IR_TX",
                    Value = new NyasmNumberExpression(1 << txPin.Feet, 2, 4)
                });
                this.defs.Add(new NyasmDefinition
                {
                    Name = "Tx_Pin",
                    Value = new NyasmIdentifierExpression(txPin.Port.ToString())
                });

                int port = (int)txPin.Port - 0x0;
                this.defs.Add(new NyasmDefinition
                {
                    Name = "IR_Tx_Port",
                    Value = new NyasmNumberExpression(port, 16, 4)
                }); 
            }
            
            // Register names build up with the bit setting: Bit2 emits RX_L1 only, Bit3 adds
            // RX_L2, Bit4 adds RX_H1, and Bit5 adds RX_H2 for all four.
            if (IR.Rx == device || IR.RxTx == device)
            {
                this.defs.Add(new NyasmDefinition
                {
                    Name = "RX_L1",
                    Value = new NyasmIdentifierExpression("R_IR_RX_L1")
                }); 
                if (IrBit.Bit3 == defBit || IrBit.Bit4 == defBit || IrBit.Bit5 == defBit)
                {
                    this.defs.Add(new NyasmDefinition
                    {
                        Name = "RX_L2",
                        Value = new NyasmIdentifierExpression("R_IR_RX_L2")
                    });
                }
                if (IrBit.Bit4 == defBit || IrBit.Bit5 == defBit)
                {
                    this.defs.Add(new NyasmDefinition
                    {
                        Name = "RX_H1",
                        Value = new NyasmIdentifierExpression("R_IR_RX_H1")
                    });
                }
                if (IrBit.Bit5 == defBit)
                {
                    this.defs.Add(new NyasmDefinition
                    {
                        Name = "RX_H2",
                        Value = new NyasmIdentifierExpression("R_IR_RX_H2")
                    });
                }
            }
        }
    }
}
