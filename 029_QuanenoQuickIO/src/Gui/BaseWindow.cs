/*
 * Base window for the tool's dialogs: it applies a shared fixed-size, owner-centred look with the
 * settings' icon and font. On close, it runs an optional ClosedCommand with the window as its
 * parameter.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;

namespace Quaneno.Quick_IO.Gui
{
    public class BaseWindow : Window
    {
        #region DependencyProperties

        public static DependencyProperty ClosedCommandProperty
            = DependencyProperty.Register(nameof(ClosedCommand), typeof(ICommand), typeof(BaseWindow), new PropertyMetadata(default(PropertyChangedCallback)));

        public ICommand ClosedCommand
        {
            get { return (ICommand)GetValue(ClosedCommandProperty); }
            set { SetValue(ClosedCommandProperty, value); }
        }
        #endregion

        protected BaseWindow()
        {
            ResizeMode = ResizeMode.CanMinimize;
            WindowStyle = WindowStyle.SingleBorderWindow;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // Drops are off by default; windows that accept files set AllowDrop back to true.
            AllowDrop = default(bool);
            SnapsToDevicePixels = true;
            Background = SystemColors.ControlBrush;
            Icon = Settings.Logo;
            FontFamily = Settings.FontFamily;
        }

        protected override void OnClosed(EventArgs e)
        {
            // The command runs before base.OnClosed, and only if its CanExecute accepts this
            // window.
            if ((ClosedCommand != null) && ClosedCommand.CanExecute(this)) ClosedCommand.Execute(this);
            base.OnClosed(e);
        }
    }
}
