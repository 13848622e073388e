/*
 * Edits the storage mode and location for NX1 chips and writes them as two option statements when
 * the dialog is confirmed. SPI1 is offered as a location only on chips that support it.
 */
using Quaneno.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.View.Option.Storage;
using Quaneno.QCode.Wpf.ViewModel.Option.Storage;
using Quaneno.Util;
using System.Collections.Generic;

namespace Quaneno.QCode.Wpf.Command
{
    class StorageCommand_NX1 : SectionCommand
    {
        public override void Run()
        {
            var vm = new StorageViewModel
            {
                ModeList = new List<StorageMode> { StorageMode.AllIOWakeup, StorageMode.PushIsWakeup, StorageMode.PushIsWakeup_NX1EF },
                LocationList = 
                    new List<StorageLoaction> { StorageLoaction.pFlash },
                Mode = CurrentProject.Options.StorageModual.Mode
            };
            if (CurrentProject.CurrentChip.Supports(HardwareFunction.SPI1))
            {
                vm.LocationList.Add(StorageLoaction.SPI1);
            }
            vm.Loaction = CurrentProject.Options.StorageModual.Location;
            if (!ShowDialog<StorageWindow>(vm)) return;
            // Both statements get vm.Mode != AllIOWakeup as their third argument, so it is false
            // only for AllIOWakeup; the values written are the enum descriptions.
            LayoutManager.ReplaceOptionStatements(new[]
            {
                new VariableAssignStatementContent(Tokens_Storage.Mode, vm.Mode.GetDescription(), vm.Mode!=StorageMode.AllIOWakeup),
                new VariableAssignStatementContent(Tokens_Storage.Location, vm.Loaction.GetDescription(), vm.Mode!=StorageMode.AllIOWakeup),
            });
        }
    }
}
