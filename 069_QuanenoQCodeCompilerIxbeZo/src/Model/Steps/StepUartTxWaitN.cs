/*
 * Compiles a step that waits for UART transmission. It marks UART_TX_WAITN as used and reports an
 * error when the UART mode option is unset or set to Disabled. It emits M_QCI_WaitUartTxN with FBG
 * as its only argument.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps {
    /// <summary>
    /// WAIT_UART
    /// </summary>
    class StepUartTxWaitN : Step {
        public override void collectInformation(IServiceProvider provider) {
            provider.GetService<IProgramConfigService>().Set( ConfigId.UART_TX_WAITN);
        }

        public override void validate(IServiceProvider serviceProvider) {
            IErrorCollect ec = serviceProvider.GetService<IErrorCollect>();
            IOptionService os = serviceProvider.GetService<IOptionService>();
            // Both an absent option and an explicit Disabled value produce the same error, naming
            // "UART TX".
            if (!os.IsOptionSet(OptionId.UART_MODE) || (UartMode.Disabled).Equals(os.GetValue(OptionId.UART_MODE))) {
                ec.Add(Location, QCodeErrorId.IO_RELATED_STEP_IS_PRESENT_BUT_NO_IO_OPTIONS_PRESENT, "UART TX");
            }
        }



        public override INyasmCode codegen(IServiceProvider provider) {
            return new NyasmCommand("M_QCI_WaitUartTxN", new INyasmExpression[] { this.FBG });
        }
    }
}
