/*
 * Runs an action on an object argument and returns an object result.
 */
namespace Quaneno.Gui.Wpf.Core.Mvvm
{
    internal interface IExecuteWithObjectAndResult
    {
        object ExecuteWithObject(object parameter);
    }
}
