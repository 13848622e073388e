/*
 * Targeted action run with an object argument and markable for deletion.
 */
namespace Quaneno.Gui.Wpf.Core.Mvvm
{
    internal interface IExecuteWithObject
    {
        object Target
        {
            get;
        }

        void ExecuteWithObject(object parameter);

        void MarkForDeletion();
    }
}
