/*
 * Two commands open a UART option dialog filled from the project's stored UART options. When the
 * dialog is accepted, they fill a UART_Codegen and call ReplaceStatements. NY6UARTOptionCommand
 * uses NY6UARTWindow and passes no Timer; UARTOptionCommand uses UARTWindow and also passes the
 * timer. If UART is disabled in the dialog, no generator field is set, but ReplaceStatements still
 * runs with the generator's defaults.
 */
using Quaneno.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.ViewModel.Option.UART;
using Quaneno.QCode.Wpf.View.Option.UART;
using Quaneno.QCode.Wpf.Command.UART.Codegen;
using Quaneno.Util;
using System.Linq;
namespace Quaneno.QCode.Wpf.Command
{
    /// <summary>
    /// Represents as Command that shows UARTOptionWindow.
    /// </summary>
    class NY6UARTOptionCommand : SectionCommand
    {
        /// <summary>
        /// Runs command.
        /// </summary>
        public override void Run()
        {
            // Cancelling the dialog leaves the project's UART statements unchanged.
            var vm = CreateViewModel();
            if (ShowDialog<NY6UARTWindow>(vm))
            {
                var ucg = new UART_Codegen();
                if (vm.Enabled)
                {
                    ucg.Mode = vm.Mode.GetDescription();
                    // A pin whose TX or RX side is switched off is passed as null.
                    ucg.TX = vm.EnableTX ? vm.TX : null;
                    ucg.RX = vm.EnableRX ? vm.RX : null;
                    ucg.BaudRate = vm.BaudRate.ToString();
                    ucg.Parity = vm.UARTParity.GetDescription();
                    ucg.Check_Stop = vm.Check_Stop ? "Enable" : "Disable";
                }
                ucg.ReplaceStatements();
            }
        }

        private UARTViewModel CreateViewModel()
        {
            // Pins holds the pins returned for the combined basic timer, UART and remote signal
            // capability flags; TX and RX are chosen from this list afterwards.
            UARTViewModel vm = new UARTViewModel()
            {
                Enabled = CurrentProject.Options.UART.Enable,
                Mode = CurrentProject.Options.UART.Mode,
                BaudRate = CurrentProject.Options.UART.BaudRate,
				Timer = CurrentProject.Options.UART.Timer,
                UARTParity = CurrentProject.Options.UART.Parity,
                Check_Stop = CurrentProject.Options.UART.Check_Stop,				
				Pins = CurrentProject.IoPinManager.GetPinsByCapability(IOPinUsedType.BasicTimer | IOPinUsedType.UART_RX |
				                                                       IOPinUsedType.UART_TX | IOPinUsedType.RemoteSignalIn |
				                                                       IOPinUsedType.RemoteSignalOut)
            };
            // A stored TX or RX pin that is not in the list falls back to port P0, pin 1 for TX
            // and pin 0 for RX.
            vm.TX = vm.Pins.Contains(CurrentProject.Options.UART.TX) ? CurrentProject.Options.UART.TX : new IoPin(MicronPort.P0, 1);
			vm.RX = vm.Pins.Contains(CurrentProject.Options.UART.RX) ? CurrentProject.Options.UART.RX : new IoPin(MicronPort.P0, 0);
            return vm;

        }
    }
    class UARTOptionCommand : SectionCommand
    {
        /// <summary>
        /// Runs command.
        /// </summary>
        public override void Run()
        {
            var vm = CreateViewModel();
            if (ShowDialog<UARTWindow>(vm))
            {
                var ucg = new UART_Codegen();
                if (vm.Enabled)
                {
                    ucg.Mode = vm.Mode.GetDescription();
                    ucg.TX = vm.EnableTX ? vm.TX : null;
                    ucg.RX = vm.EnableRX ? vm.RX : null;
                    ucg.BaudRate = vm.BaudRate.ToString();
                    ucg.Parity = vm.UARTParity.GetDescription();
                    ucg.Check_Stop = vm.Check_Stop ? "Enable" : "Disable";
                    // Only this command passes the timer setting to the generator.
                    ucg.Timer = vm.Timer.ToString();
                }
                ucg.ReplaceStatements();
            }
        }

        private UARTViewModel CreateViewModel()
        {
            UARTViewModel vm = new UARTViewModel()
            {
                Enabled = CurrentProject.Options.UART.Enable,
                Mode = CurrentProject.Options.UART.Mode,
                BaudRate = CurrentProject.Options.UART.BaudRate,
                Timer = CurrentProject.Options.UART.Timer,
                UARTParity = CurrentProject.Options.UART.Parity,
                Check_Stop = CurrentProject.Options.UART.Check_Stop,
                Pins = CurrentProject.IoPinManager.GetPinsByCapability(IOPinUsedType.BasicTimer | IOPinUsedType.UART_RX |
                                                                       IOPinUsedType.UART_TX | IOPinUsedType.RemoteSignalIn |
                                                                       IOPinUsedType.RemoteSignalOut)
            };
            vm.TX = vm.Pins.Contains(CurrentProject.Options.UART.TX) ? CurrentProject.Options.UART.TX : new IoPin(MicronPort.P0, 1);
            // Here an RX pin missing from the list falls back to the first listed pin on the same
            // port as TX but with a different Feet, or to null when there is none. TX still falls
            // back to P0 pin 1, as in the NY6 command.
            vm.RX = vm.Pins.Contains(CurrentProject.Options.UART.RX) ? CurrentProject.Options.UART.RX : vm.Pins.FirstOrDefault(o => (o.Port == vm.TX.Port) && (o.Feet != vm.TX.Feet));
            return vm;

        }
    }
}
