using System.Windows.Controls;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Command
{
    /// <summary>
    /// Step表格資料表類型 - 前側各類資料表
    /// </summary>
    internal class StepTableDataGrid_CurrentCellChangedCommand : AbstractDataGrid_CurrentCellChangedCommand
    {
        /// <summary>
        /// 建立一個此類的新實例命令集合
        /// </summary>
        internal StepTableDataGrid_CurrentCellChangedCommand(ViewModel viewModel) : base(viewModel,MenuItemType.StepTableDataGrid_CurrentCellChanged)
        {

        }

        /// <summary>
        /// 取得資料表
        /// </summary>
        protected override DataGrid GetDataGrid => DependencyFactory.GetFirstChildOfTypes<StepTableDataGrid>(Window);
    }
}
