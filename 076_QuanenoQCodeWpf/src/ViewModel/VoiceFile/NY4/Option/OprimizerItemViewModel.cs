/*
 * A selectable item view model whose value is a NoiseFilterEqOptimizerType; it adds nothing to its
 * base.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Wpf.ViewModel.VoiceFile.NY4.Option
{
    internal class OprimizerItemViewModel : SelectedItemViewModel<NoiseFilterEqOptimizerType>
    {
    }
}
