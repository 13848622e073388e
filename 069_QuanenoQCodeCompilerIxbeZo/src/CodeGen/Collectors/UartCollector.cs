/*
 * Derives the UART-related defines from compiler options, the program config and the path list.
 * Collect fetches the three services, then option appends the mode, enable, pin, timer, baud and
 * parity defines, and path appends QC_UartRxUsed, so the list order is fixed by those two calls.
 * Every define name is emitted on each run. The pin defines fall back to Disable when neither UART
 * pin option is set, and the parity define falls back to 0 when the option holds no UartParity.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.CodeGen.Collectors
{
    /// <summary>
    /// UART特有のdefineを生成する
    /// </summary>
    internal class UartCollector : INyasmDefinitionProvider, INyasmContentProvider
    {
        /// <summary>
        /// Never cleared, so each Collect call appends a full new set of UART defines.
        /// </summary>
        private List<INyasmDefinition> defs = new List<INyasmDefinition>();
        public IEnumerable<INyasmDefinition> Definitions
        {
            get { return this.defs; }
        }

        public void Collect(IServiceProvider provider)
        {
            IOptionService options = provider.GetService<IOptionService>();
            IPathService paths = provider.GetService<IPathService>();
            IProgramConfigService config = provider.GetService<IProgramConfigService>();
            this.option(options, config);
            this.path(paths);
        }
        /// <summary>
        /// オプション情報からdefineを定義する
        /// </summary>
        private void option(IOptionService options, IProgramConfigService config)
        {
            // The cast expects the option to hold a UartMode, and the mode drives the next three
            // defines. For example, Rx gives UART and UART_RxEn Enable with UART_TxEn Disable,
            // while DuplexFull enables all three.
            UartMode mode = (UartMode)options.GetValue(OptionId.UartMode);

            this.defs.Add(new NyasmDefinition()
            {
                Name = "UART",
                Value = (UartMode.Disable.Equals(mode) ? FirmwareApi.Disable : FirmwareApi.Enable)
            });
            this.defs.Add(new NyasmDefinition()
            {
                Name = "UART_RxEn",
                Value = ((mode == UartMode.Rx || mode == UartMode.DuplexFull) ? FirmwareApi.Enable : FirmwareApi.Disable)
            });
            this.defs.Add(new NyasmDefinition()
            {
                Name = "UART_TxEn",
                Value = ((mode == UartMode.Tx || mode == UartMode.DuplexFull) ? FirmwareApi.Enable : FirmwareApi.Disable)
            });
            this.defs.Add(new NyasmDefinition()
            {
                Name = "UART_StopChk",
                Value = (OptionSwitch.On.Equals(options.GetValue(OptionId.UartStop)) ? FirmwareApi.Enable : FirmwareApi.Disable)
            });
            // Enabled when the program config has UART_TX_WAITN set anywhere, independent of the
            // UART mode.
            this.defs.Add(new NyasmDefinition()
            {
                Name = "QC_WaitUartNUsed",
                Value = config.IsAnySet(ConfigId.UART_TX_WAITN) ? FirmwareApi.Enable : FirmwareApi.Disable
            });

            // The pin defines are derived when at least one pin option is set; otherwise the else
            // branch gives all four of them Disable.
            if (options.IsOptionSet(OptionId.UartRxPin) || options.IsOptionSet(OptionId.UartTxPin))
            {
                PinName rx = (PinName)options.GetValue(OptionId.UartRxPin);
                PinName tx = (PinName)options.GetValue(OptionId.UartTxPin);
                // The port comes from the RX pin when one is present and from the TX pin
                // otherwise, so with both pins set the TX pin's port is not consulted.
                MicronPort port = (rx == null ? tx.Port : rx.Port);
                int rx_mask = 0;
                int tx_mask = 0;
                // Each mask is a single bit at the pin's Feet position; for example, Feet 3 gives
                // 1 << 3 = 8. An absent pin leaves its mask at 0.
                if (rx != null) { rx_mask = 1 << rx.Feet; }
                if (tx != null) { tx_mask = 1 << tx.Feet; }
                // The control name is the port's string form with IO appended, while the data name
                // below uses the port's string form alone.
                this.defs.Add(new NyasmDefinition()
                {
                    Name = "P_UART_Ctrl",
                    Value = CodegenHelper.AsExpression(string.Format("{0}IO", port))
                });
                this.defs.Add(new NyasmDefinition()
                {
                    Name = "P_UART_Data",
                    Value = CodegenHelper.AsExpression(port.ToString())
                });
                this.defs.Add(new NyasmDefinition()
                {
                    Name = "C_UART_RX",
                    Value = CodegenHelper.AsExpression(rx_mask)
                });
                this.defs.Add(new NyasmDefinition()
                {
                    Name = "C_UART_TX",
                    Value = CodegenHelper.AsExpression(tx_mask)
                });
            }
            else
            {
                foreach (string symname in new [] { "P_UART_Ctrl", "P_UART_Data", "C_UART_RX", "C_UART_TX" })
                {
                    this.defs.Add(new NyasmDefinition(){
                        Name = symname,
                        Value = FirmwareApi.Disable
                    });
                }
            }


            // Timer index and baud rate are unboxed as int, so these options must hold boxed int
            // values or the cast throws.
            this.defs.Add(new NyasmDefinition()
            {
                Name = "D_UART_TmrCh",
                Value = CodegenHelper.AsExpression((int)options.GetValue(OptionId.UartTimerIndex))
            });

            int baud = (int)options.GetValue(OptionId.UartBaudRate);
            this.defs.Add(new NyasmDefinition()
            {
                Name = "D_UART_BaudRate",
                Value = CodegenHelper.AsExpression(baud)
            });


            // The type test catches null or any value that is not a UartParity; these go to the
            // else branch and emit 0.
            object parityVal = options.GetValue(OptionId.UartParity);
            if(parityVal is UartParity){
                // Even and unmatched enum values map to 0, None to 1 and Odd to 2; exactly one
                // D_UART_Parity define is added on every path.
                switch ((UartParity)parityVal)
                {
                    case UartParity.Even:
                        this.defs.Add(new NyasmDefinition()
                        {
                            Name = "D_UART_Parity",
                            Value = CodegenHelper.AsExpression(0)
                        });
                        break;
                    case UartParity.Odd:
                        this.defs.Add(new NyasmDefinition()
                        {
                            Name = "D_UART_Parity",
                            Value = CodegenHelper.AsExpression(2)
                        });
                        break;
                    case UartParity.None:
                        this.defs.Add(new NyasmDefinition()
                        {
                            Name = "D_UART_Parity",
                            Value = CodegenHelper.AsExpression(1)
                        });
                        break;
                    default:
                        this.defs.Add(new NyasmDefinition()
                        {
                            Name = "D_UART_Parity",
                            Value = CodegenHelper.AsExpression(0)
                        });
                        break;
                }
            }else{
                this.defs.Add(new NyasmDefinition()
                {
                    Name = "D_UART_Parity",
                    Value = CodegenHelper.AsExpression(0)
                });
            }
        }

        /// <summary>
        /// パス/タスク定義情報からdefineを定義する。
        /// </summary>
        private void path(IPathService paths)
        {
            // Enable when any path has type UartRx, regardless of the UART mode option.
            this.defs.Add(new NyasmDefinition()
            {
                Name = "QC_UartRxUsed",
                Value = paths.Paths.Any(path => path.Type == PathType.UartRx) ? FirmwareApi.Enable : FirmwareApi.Disable
            });
        }
    }
}
