/*
 * An attached DialogResult property that lets a binding close a window. When the value set on a
 * Window changes, the callback copies it to Window.DialogResult, which ends a modal dialog. For
 * windows where that assignment throws, it falls back to Close.
 */
using System.Windows;

namespace Quaneno.Web.Plugin
{
    internal class DialogCloser
    {
        #region Fields
        /// <summary>
        /// The callback fires only when the value actually changes, so setting the same value a
        /// second time does nothing.
        /// </summary>
        public static readonly DependencyProperty DialogResultProperty =
            DependencyProperty.RegisterAttached("DialogResult", typeof(bool?), typeof(DialogCloser), new PropertyMetadata(DialogResultChanged));
        #endregion

        #region Methods
        public static bool? GetDialogResult(DependencyObject obj)
        {
            return (bool?)obj.GetValue(DialogResultProperty);
        }

        public static void SetDialogResult(DependencyObject obj, bool? value)
        {
            obj.SetValue(DialogResultProperty, value);
        }

        private static void DialogResultChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var window = d as Window;
            // On anything other than a Window, the value is stored but has no effect.
            if (window == null)
                return;

            try
            {
                // WPF throws InvalidOperationException here when the window was not opened with
                // ShowDialog, and the catch then closes it instead.
                window.DialogResult = e.NewValue as bool?;
            }
            catch
            {
                window.Close();
            }
        }
        #endregion
    }
}
