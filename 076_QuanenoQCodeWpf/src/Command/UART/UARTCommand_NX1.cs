/*
 * Runs the NX1 UART option dialog. It gets the TX-capable and RX-capable pins and stops with a
 * message if either list is empty. Otherwise it fills a view model from the stored project UART
 * options and, once the dialog is accepted, copies the choices into UART_Codegen and writes them.
 * If UART is left disabled in the dialog, an untouched code generator is written, so every UART
 * entry gets a null value.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.Command.UART.Codegen;
using Quaneno.QCode.Wpf.View.Option.UART;
using Quaneno.QCode.Wpf.ViewModel.Option.UART;
using Quaneno.Util;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Wpf.Command.UART
{
    internal class UARTCommand_NX1 : SectionCommand
    {
        public override void Run()
        {
            var txPins = CurrentProject.IoPinManager.GetPinsByCapability(IOPinUsedType.UART_TX);
            var rxPins = CurrentProject.IoPinManager.GetPinsByCapability(IOPinUsedType.UART_RX);

            if (txPins.Count < 1 || rxPins.Count < 1)
            {
                MessageService.Show(120);
                return;
            }

            var vm = CreateViewModel(txPins, rxPins);


            if (ShowDialog<UARTWindow_NX1>(vm))
            {
                var codeGen = new UART_Codegen();
                if (vm.Enabled)
                {
                    codeGen.Mode = vm.UARTMode.GetDescription();
                    // A pin whose enable flag is off is passed as null, and UART_Codegen then
                    // writes a null value for it.
                    codeGen.TX = vm.EnableTX ? vm.TX : null;
                    codeGen.RX = vm.EnableRX ? vm.RX : null;
                    codeGen.BaudRate = vm.BaudRate;
                    codeGen.Parity = vm.UARTParity.GetDescription();
                    codeGen.DataLength = vm.DataLength;
                    codeGen.StopBit = vm.StopBit;
                }

                codeGen.ReplaceStatements();
            }

        }

        /// <summary>
        /// The offered baud rates are a fixed list. A stored baud rate of zero or below leaves
        /// vm.BaudRate unset.
        /// </summary>
        private UARTViewModel_NX1 CreateViewModel(IList<IoPin> txPins, IList<IoPin> rxPins)
        {
            UARTViewModel_NX1 vm = new UARTViewModel_NX1()
            {
                Enabled = CurrentProject.Options.UART.Enable,
                UARTMode = CurrentProject.Options.UART.Mode,
                UARTParity = CurrentProject.Options.UART.Parity,
                StopBit = CurrentProject.Options.UART.StopBit,
                TX_Pins = txPins,
                RX_Pins = rxPins,
                BoundRates = new List<int>()
                    {
                        4800,9600,14400,19200,38400,57600,115200,230400,460800,1000000
                    },
                OSC = (int)CurrentProject.Options.OSC.HighClock,
            };

            if (CurrentProject.Options.UART.BaudRate > 0)
            {
                vm.BaudRate = CurrentProject.Options.UART.BaudRate.ToString();
            }
            vm.DataLength = CurrentProject.Options.UART.DataLength;


            var n6_Tx = new IoPin(Quaneno.Core.MicronPort.Port0, 6);

            // TX falls back in this order: the stored TX if it is among the allowed pins, else
            // Port0 pin 6 if that pin is allowed, else Port3 pin 0.
            vm.TX = vm.TX_Pins.Contains(CurrentProject.Options.UART.TX) ? CurrentProject.Options.UART.TX :
                (txPins.Contains(n6_Tx) ? n6_Tx : new IoPin(Quaneno.Core.MicronPort.Port3, 0));

            // RX is the stored RX if it is allowed, else the first RX pin on the same port as the
            // chosen TX, or null if there is none. This is why TX must be chosen first.
            vm.RX = vm.RX_Pins.Contains(CurrentProject.Options.UART.RX) ? CurrentProject.Options.UART.RX :
                rxPins.FirstOrDefault(o => o.Port == vm.TX.Port);


            return vm;
        }
    }
}
