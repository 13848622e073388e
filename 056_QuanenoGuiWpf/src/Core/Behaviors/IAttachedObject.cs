/*
 * Contract for objects that attach to one DependencyObject, expose it, and later detach.
 */
using System.Windows;

namespace Quaneno.Gui.Wpf.Core.Behaviors
{
    public interface IAttachedObject
    {
        DependencyObject AssociatedObject
        {
            get;
        }

        void Attach(DependencyObject dependencyObject);

        void Detach();
    }
}
