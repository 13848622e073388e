using System.Windows.Input;
using Quaneno.QSpeech.Command;
using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Gui;

namespace Quaneno.QSpeech.Factory
{
    /// <summary>
    /// The commands whose class depends on the project's chip series. The series share the
    /// commands as they share the core's rule tables: NY3AE with NY3AB, NY3AD with NY3AC, NY3BC and
    /// NY3BD with NY3BB, NY3CC and NY3PE with NY3CB, NY3DC and NY3WA with NY3DB.
    /// </summary>
    internal static class CommandFactory
    {
        /// <summary>
        /// The New command of the series; NY3AB, NY3AC and their variants start with the plain NY3
        /// project.
        /// </summary>
        internal static ICommand GetNewCommand(ViewModel viewModel, bool newProject)
        {
            switch (viewModel.QSpeechProject.Chip.ICSeries)
            {
                case ChipSeries.NY3BB:
                case ChipSeries.NY3BC:
                case ChipSeries.NY3BD:
                    return new NY3BBNewCommand(viewModel, newProject);
                case ChipSeries.NY3CB:
                case ChipSeries.NY3CC:
                case ChipSeries.NY3PE:
                    return new NY3CBNewCommand(viewModel, newProject);
                case ChipSeries.NY3DB:
                case ChipSeries.NY3DC:
                case ChipSeries.NY3WA:
                    return new NY3DBNewCommand(viewModel, newProject);
                case ChipSeries.NY3LA:
                    return new NY3LANewCommand(viewModel, newProject);
                case ChipSeries.NY3MA:
                    return new NY3MANewCommand(viewModel, newProject);
                case ChipSeries.NY3PD:
                    return new NY3PDNewCommand(viewModel, newProject);
                case ChipSeries.NY4AB:
                case ChipSeries.NY4BB:
                case ChipSeries.IxbeZo:
                    return new NY4NewCommand(viewModel, newProject);
                default:
                    return new NY3ABNewCommand(viewModel, newProject);
            }
        }

        /// <summary>
        /// The Build command of the series: its checks, then the core's build of the project.
        /// </summary>
        internal static ICommand GetBuildCommand(ViewModel viewModel)
        {
            switch (viewModel.QSpeechProject.Chip.ICSeries)
            {
                case ChipSeries.NY3AC:
                case ChipSeries.NY3AD:
                case ChipSeries.NY3AD1:
                    return new NY3ACBuildCommand(viewModel);
                case ChipSeries.NY3BB:
                case ChipSeries.NY3BC:
                case ChipSeries.NY3BD:
                    return new NY3BBBuildCommand(viewModel);
                case ChipSeries.NY3CB:
                case ChipSeries.NY3CC:
                case ChipSeries.NY3PE:
                    return new NY3CBBuildCommand(viewModel);
                case ChipSeries.NY3DB:
                case ChipSeries.NY3DC:
                case ChipSeries.NY3WA:
                    return new NY3DBBuildCommand(viewModel);
                case ChipSeries.NY3LA:
                    return new NY3LABuildCommand(viewModel);
                case ChipSeries.NY3MA:
                    return new NY3MABuildCommand(viewModel);
                case ChipSeries.NY3PD:
                    return new NY3PDBuildCommand(viewModel);
                case ChipSeries.NY4AB:
                case ChipSeries.NY4BB:
                case ChipSeries.IxbeZo:
                    return new NY4BuildCommand(viewModel);
                default:
                    return new NY3ABBuildCommand(viewModel);
            }
        }
    }
}
