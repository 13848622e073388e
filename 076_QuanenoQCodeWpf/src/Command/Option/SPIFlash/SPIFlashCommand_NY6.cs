/*
 * NY6 SPI flash option command: it marks SPI enabled when any SPI pin carries SPI index 1, lets
 * the user pick the PB VDD source, may show a warning the user can turn off, and writes SPI and
 * PB_VDD assignments.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.ViewModel.Option.SPIFlash;
using Quaneno.QCode.Wpf.View.Option.SPIFlash;
using Quaneno.Util;
using System.Collections.Generic;
using System.Windows;
using Quaneno.QCode.Wpf.Service;
using Quaneno.QCode.Wpf.ViewModel.Message;
using Quaneno.QCode.Wpf.View.Message;

namespace Quaneno.QCode.Wpf.Command.Option.SPIFlash
{
    class SPIFlashCommand_NY6 : SectionCommand
	{
        public override void Run()
        {
            IList<IoPin> spiPins = CurrentProject.IoPinManager.GetPins(IOPinUsedType.SPI);

            // Every chip type except F61 gets PB VDD support; for F61 the PB_VDD assignment is
            // passed with a false flag.
            var vm = new SPIFlashViewModel_NY6
            {
                SupportPB_VDD = CurrentProject.CurrentChip.ChipType != Quaneno.Core.MaskRomId.F61
            };

            foreach (var item in spiPins)
            {
                CurrentProject.IoPinManager.GetPin(item, out Dictionary<string, object> dicProperties);
                if (dicProperties.ContainsKey(IoDirectTokens.SPI_INDEX) && (int)dicProperties[IoDirectTokens.SPI_INDEX] == 1)
                {
                    vm.SpiEnabled = true;
                    // Stops at the first pin with SPI index 1; pins with other indexes leave
                    // SpiEnabled at its initial value.
                    break;
                }
            }

            vm.VDD_Source = CurrentProject.Options.PBVDD;

            if (!ShowDialog<SPIFlashWindow_NY6>(vm, true))
                return;

            // Message 38 appears only with PB VDD support, SVDD equal to 1 and the warning not yet
            // turned off; the checkbox state is saved only when the message dialog returns true.
            if (vm.SupportPB_VDD && vm.SVDD == 1 && !ApplicationSetting.DisablePB_VDD_Warning)
            {
                var message = new MessageWindowViewModel { Text = MessageService.GetMessage(38) };
                var result = ShowDialogService.ShowDialog<MessageWindow>(message, true);
                if (result == true)
                {
                    ApplicationSetting.DisablePB_VDD_Warning = message.Disabled; // disable prompt
                }
            }

            LayoutManager.ReplaceOptionStatements(
                new VariableAssignStatementContent("SPI", vm.SpiEnabled ? "Enable" : "Disable", vm.SpiEnabled),
                new VariableAssignStatementContent("PB_VDD", vm.VDD_Source.GetDescription(), vm.SupportPB_VDD)
            );
        }
    }
}
