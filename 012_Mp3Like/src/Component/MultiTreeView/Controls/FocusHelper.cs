using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Mp3Like.Component.MultiTreeView.Controls
{
    /// <summary>
    /// Moves the keyboard focus to an element once the input queue has been handled, so a control
    /// that has just been loaded is ready to take it.
    /// </summary>
    internal static class FocusHelper
    {
        public static void Focus(UIElement element)
        {
            element.Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() =>
            {
                element.Focus();
                Keyboard.Focus(element);
            }));
        }
    }
}
