/*
 * Marks a model that exposes an IPathEditor through its PathModel property.
 */
using Quaneno.QCode.Wpf.ViewModel.StateEditor;

namespace Quaneno.QCode.Wpf.ViewModel.IOState
{
    interface IPathEditable
    {
        IPathEditor PathModel { get; }
    }
}
