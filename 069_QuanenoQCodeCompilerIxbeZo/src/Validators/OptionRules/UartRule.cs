/*
 * Checks the UART option group. Without the Uart option, each dependent option that is set is
 * reported as needing Uart, and nothing else is checked. With it, baud rate, data bits and parity
 * bits must all be given. Then the mode-specific options, the Rx/Tx port pairing, the parity range
 * and the Rx timeout are checked in turn.
 */
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.IxbeZo.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Validators.OptionRules
{
    internal class UartRule : IOptionValidateRule
    {
        public void Validate(IErrorCollect ec, QCodeOption option)
        {
            // These options must accompany Uart; TxData and RxData need Uart to be set but are not
            // required by it.
            OptionId[] core_opt = new OptionId[] 
            {
                OptionId.UartBaudrate,
                OptionId.UartDataBitCount,
                OptionId.UartParityBitCount,
            };

            if (!option.IsOptionSet(OptionId.Uart))
            {
                foreach (var opt in core_opt.Concat(
                    new OptionId[] 
                    {
                        OptionId.UartTxData,
                        OptionId.UartRxData,
                    }))
                {
                    if (option.IsOptionSet(opt))
                    {
                        ec.Add(option.GetOptionLocation(opt), QCodeErrorId.OPTION_REQUIRE_OPTION, OptionId.Uart.QcText());
                    }
                }
                // Returning here skips the pin-port and parity checks, so a stray parity value is
                // reported only as needing Uart.
                return;
            }
            foreach (var opt in core_opt)
            {
                if (!option.IsOptionSet(opt))
                {
                    ec.Add(option.GetOptionLocation(opt), QCodeErrorId.OPTION_CANNOT_OMIT, opt.QcText());
                }
            }
            // Equals on the enum value is false for null or for a non-UartMode value, so the mode
            // checks are skipped in those cases.
            if (UartMode.TxD.Equals(option.GetValue(OptionId.Uart)))
            {
                if (option.IsOptionSet(OptionId.UartTxData))
                {
                    ec.Add(option.GetOptionLocation(OptionId.UartTxData), QCodeErrorId.OPTION_REQUIRE_OPTION, string.Format("{0} TX", OptionId.Uart));
                }
            }
            if (UartMode.RxD.Equals(option.GetValue(OptionId.Uart)))
            {
                if (option.IsOptionSet(OptionId.UartRxData))
                {
                    ec.Add(option.GetOptionLocation(OptionId.UartRxData), QCodeErrorId.OPTION_REQUIRE_OPTION, string.Format("{0} RX", OptionId.Uart));
                }
                if (option.IsOptionSet(OptionId.UartRxTimeout))
                {
                    ec.Add(option.GetOptionLocation(OptionId.UartRxTimeout), QCodeErrorId.OPTION_REQUIRE_OPTION, string.Format("{0} RX", OptionId.Uart));
                }
            }
            // Both pins must be set before they are compared; pins on different ports give an
            // error at each of the two options.
            if (option.IsOptionSet(OptionId.UartRxData) && option.IsOptionSet(OptionId.UartTxData))
            {
                Quaneno.QCode.PinName rx = (Quaneno.QCode.PinName)option.GetValue(OptionId.UartRxData);
                Quaneno.QCode.PinName tx = (Quaneno.QCode.PinName)option.GetValue(OptionId.UartTxData);
                if (rx.Port != tx.Port)
                {
                    ec.Add(option.GetOptionLocation(OptionId.UartRxData), QCodeErrorId.UART_TX_RX_SAME_PORT);
                    ec.Add(option.GetOptionLocation(OptionId.UartTxData), QCodeErrorId.UART_TX_RX_SAME_PORT);
                }
            }
            if (option.IsOptionSet(OptionId.UartParityBitCount))
            {
                int parity = (int)option.GetValue(OptionId.UartParityBitCount);
                // Example: a parity value of 4 fails this range, and the message quotes the
                // allowed range 0 ~ 3.
                if( parity < 0 || parity > 3 )
                {
                    ec.Add(option.GetOptionLocation(OptionId.UartParityBitCount), QCodeErrorId.OPTION_INVALID_PARAM, "0 ~ 3");
                }
            }
            if (option.IsOptionSet(OptionId.UartRxTimeout))
            {
                if (UartMode.RxD.Equals(option.GetValue(OptionId.Uart)))
                {
                    ec.Add(option.GetOptionLocation(OptionId.UartRxTimeout), QCodeErrorId.UART_RX_TIMEOUT_INVALID);
                }
            }
        }
    }
}
