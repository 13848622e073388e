/*
 * Holds UART option values and writes them all to the option layout in one ReplaceOptionStatements
 * call, converting each value to its text form. Unset values become null: null strings and pins
 * stay null, and the -1 defaults of DataLength and StopBit map to null.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Wpf.Editor;
using System.Windows;

namespace Quaneno.QCode.Wpf.Command.UART.Codegen
{
    /// <summary>
    /// Normal Mode
    /// VTSD: //UART_Mode = [Mode]
    /// NTSD: //UART_Mode = [Mode], UART_Data_Length = 8dbits, UART_Stop_Bit = 1, UART_Parity = [Parity], UART_TX = [PB7F7], UART_RX = [PB6F6]
    /// NX1: //UART_Mode = [Mode],Check_Stop =[Check_Stop], [UART_Timer = VR]
    /// </summary>
    internal class UART_Codegen
    {
        public string Mode { get; set; }

        public IoPin TX { get; set; }

        public IoPin RX { get; set; }

        public string BaudRate { get; set; }

        public string Parity { get; set; }

        public string Check_Stop { get; set; }

        public string Timer { get; set; }

        public int DataLength { get; set; } = -1;

        public double StopBit { get; set; } = -1;

        /// <summary>
        /// Pins are formatted with IoPin.ToString("F"), and BaudRate gets a "bps" suffix, so "9600"
        /// becomes "9600bps". DataLength 8 gives "8" and StopBit 1.5 gives "1.5". Any DataLength or
        /// StopBit of zero or below is passed as null, just like the -1 default.
        /// </summary>
        public void ReplaceStatements()
        {
            LayoutManager.ReplaceOptionStatements(new VariableAssignStatementContent(Tokens_UART.Mode, Mode),
                    new VariableAssignStatementContent(Tokens_UART.TX, TX?.ToString("F")),
                    new VariableAssignStatementContent(Tokens_UART.RX, RX?.ToString("F")),
                    new VariableAssignStatementContent(Tokens_UART.BaudRate, BaudRate != null ? BaudRate + "bps" : null),
                    new VariableAssignStatementContent(Tokens_UART.Parity, Parity),
                    new VariableAssignStatementContent(Tokens_UART.Check_Stop, Check_Stop),
                    new VariableAssignStatementContent(Tokens_UART.Timer, Timer),
                    new VariableAssignStatementContent(Tokens_UART.DataLength, DataLength > 0 ? $"{DataLength}" : null),
                    new VariableAssignStatementContent(Tokens_UART.StopBit, StopBit > 0 ? $"{StopBit}" : null)
                    );
        }
    }
}
