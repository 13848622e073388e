/*
 * Edits the storage mode and location for NX1EF chips and, on OK, replaces the two option
 * statements with the descriptions of the chosen values.
 */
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
    class StorageCommand_NX1EF : SectionCommand
    {
        public override void Run()
        {
            // All three locations are offered without a chip capability check; the saved mode and
            // location are preselected.
            var vm = new StorageViewModel
            {
                ModeList = new List<StorageMode> { StorageMode.AllIOWakeup, StorageMode.PushIsWakeup, StorageMode.PushIsWakeup_NX1EF },
                Mode=CurrentProject.Options.StorageModual.Mode ,
                LocationList = new List<StorageLoaction>{ 
                    StorageLoaction.pFlash, StorageLoaction.SPI0, StorageLoaction.SPI1 },
                Loaction=CurrentProject.Options.StorageModual.Location
            };
            if(ShowDialog<StorageWindow>(vm))
            {
                // The third argument of both statements is false only when the mode is
                // AllIOWakeup.
                LayoutManager.ReplaceOptionStatements(new[]
                {
                    new VariableAssignStatementContent(Tokens_Storage.Mode, vm.Mode.GetDescription(), vm.Mode!=StorageMode.AllIOWakeup),
                    new VariableAssignStatementContent(Tokens_Storage.Location, vm.Loaction.GetDescription(), vm.Mode!=StorageMode.AllIOWakeup),
                });
            }
        }
    }
}
