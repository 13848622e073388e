/*
 * Marks a model that exposes an IStateEditor through its StateModel property.
 */
using Quaneno.QCode.Wpf.ViewModel.StateEditor;

namespace Quaneno.QCode.Wpf.ViewModel.IOState
{
    interface IStateEditable
    {
        IStateEditor StateModel { get; }
    }
}
