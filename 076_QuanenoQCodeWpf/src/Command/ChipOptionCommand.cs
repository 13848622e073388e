/*
 * Waits for parsing to finish, then opens the IC body dialog for the current chip. On confirmation
 * it writes the chosen body into the option section as an ICBody assignment. The dialog's chip is
 * the application default when the project has no chip. It becomes MaskRomId.NY5P51 when the chip
 * service reports no body support for that chip.
 */
using Quaneno.Core;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.Service;
using Quaneno.QCode.Wpf.View.Option.ICBody;
using Quaneno.QCode.Wpf.ViewModel.Option.ICBody;
using System;
using Quaneno.QCode.Core;

namespace Quaneno.QCode.Wpf.Command
{
    class ChipOptionCommand : SectionCommandBase
    {
        public override bool CanExecute(object parameter)
        {
            // 現状ICBodyウィンドウを開く条件を絞れないので常にtrueを返しておく
            return true;
        }

        public override void Execute(object parameter)
        {
            // ICBODYウィンドウを開きたいが、解析処理に時間がかかってしまうので、解析が終わるまで待機
            WaitParsing();
            // ICBODYウィンドウを開く
            Service.GetData(delegate(Core.Project.IProject project, Exception e)
            {
                MaskRomId id  = project.CurrentChip == null ? ApplicationSetting.DefaultChip :  project.CurrentChip.ChipType;

                var viewmodel = new ICBodyViewModel(ChipService)
                {
                    CurrentChip = ChipService.SupportsBody(id, true) ? id : MaskRomId.NY5P51
                };

                var result = ShowDialogService.ShowDialog<ICBodyWindow>(viewmodel, true);
                // The nullable dialog result is compared to true, so a cancelled or closed dialog
                // leaves the option section unchanged.
                if (result == true)
                {
                    LayoutManager.ReplaceOptionStatements(
                        new VariableAssignStatementContent("ICBody", viewmodel.ICBody));
                }
            });
        }
    }
}
