using Quaneno.Audio.Gui.Core;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Quaneno.Audio.Gui.Command
{
    /// <summary>
    /// Ends a ruler drag. It releases mouse capture and, on a left-button release, clears the
    /// shared drag origin so the move command stops dragging. The view model is taken from the
    /// control's DataContext on first use.
    /// </summary>
    public class FilterMouseUpCommand : AbstractGuiCommand<AudioFilterSettingViewModel>
    {
        #region Properties
        private AudioFilterSettingViewModel _viewModel;
        protected override AudioFilterSettingViewModel ViewModel
        {
            get
            {
                return this._viewModel ?? base.ViewModel;
            }
        }
        internal Linear_RulerProperties RulerProperties { get; }
        internal UserControl UserControl { get; }
        protected MouseButtonEventArgs MouseButtonEventArgs { get; private set; }
        #endregion

        internal FilterMouseUpCommand(UserControl userControl, Linear_RulerProperties rulerProperties) : base(viewModel: default)
        {
            this.RulerProperties = rulerProperties;
            this.UserControl = userControl;
        }

        public override void Execute(object parameter)
        {
            try
            {
                if (this.ViewModel != null) this.ViewModel.AllowDrop = false;
                if (this.CanExecute(parameter) == false)
                {
                    return;
                }
                // Capture is set by the mouse-down command. It is released here whichever button
                // was let go.
                if (this.UserControl.IsMouseCaptured)
                {
                    this.UserControl.ReleaseMouseCapture();
                }
                if (this.MouseButtonEventArgs.ChangedButton == MouseButton.Left)
                {
                    // The (0, 0) origin is the "not dragging" marker that the move command tests
                    // through Y != 0.
                    this.RulerProperties.MouseLeftDownInformation = Tuple.Create(new Point(0, 0), 0d);
                }
            }
            catch
            {
            }
            finally
            {
                if (this.ViewModel != null) this.ViewModel.AllowDrop = true;
            }
        }

        public override bool CanExecute(object parameter)
        {
            this.MouseButtonEventArgs = parameter as MouseButtonEventArgs;
            if (this.ViewModel == null)
            {
                this._viewModel = this.UserControl.DataContext as AudioFilterSettingViewModel;
            }
            return this.MouseButtonEventArgs != null && this.ViewModel != null;
        }
    }
}
