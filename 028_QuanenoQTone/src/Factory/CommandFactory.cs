using System.Windows.Input;
using Quaneno.QTone.Command;
using Quaneno.QTone.Core;
using Quaneno.QTone.Gui;

namespace Quaneno.QTone.Factory
{
    /// <summary>
    /// The commands whose class depends on the project's chip series.
    /// </summary>
    internal static class CommandFactory
    {
        /// <summary>
        /// The New command of the series; NY2B projects are made as the NY2A ones are.
        /// </summary>
        internal static ICommand GetNewCommand(ViewModel viewModel, bool newProject)
        {
            switch (viewModel.QToneProject.Chip.ICSeries)
            {
                case ChipSeries.NY2C:
                    return new NY2CANewCommand(viewModel, newProject);
                case ChipSeries.NY2D:
                    return new NY2DANewCommand(viewModel, newProject);
                default:
                    return new NY2AANewCommand(viewModel, newProject);
            }
        }
    }
}
