using Quaneno.Audio.Gui.Core;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Quaneno.Audio.Gui.Command
{
    /// <summary>
    /// Handles mouse movement over the linear ruler control. It shows a hand cursor when the
    /// visible range can scroll. During a left-button drag it shifts DisplayValue by the pointer's
    /// vertical travel since the press recorded by the mouse-down command. The result is clamped so
    /// the visible window stays inside Minimum and Maximum. The view model comes from the control's
    /// DataContext on first use.
    /// </summary>
    public class FilterMouseMoveCommand : AbstractGuiCommand<AudioFilterSettingViewModel>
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
        protected MouseEventArgs MouseEventArgs { get; private set; }
        #endregion

        internal FilterMouseMoveCommand(UserControl userControl, Linear_RulerProperties rulerProperties) : base(viewModel: default)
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
                // When Maximum minus Minimum equals Range, everything is already visible and there
                // is nothing to drag, so the default cursor is used.
                if (this.RulerProperties.Maximum - this.RulerProperties.Minimum == this.RulerProperties.Range)
                {
                    this.UserControl.Cursor = null;
                }
                else
                {
                    this.UserControl.Cursor = Cursors.Hand;
                }
                if (this.MouseEventArgs.LeftButton == MouseButtonState.Pressed && this.RulerProperties.MouseLeftDownInformation != null)
                {
                    // A Y of 0 marks no drag in progress, since the mouse-up command resets the
                    // origin to (0, 0).
                    if (this.RulerProperties.MouseLeftDownInformation.Item1.Y != 0)
                    {
                        Point mousePosition = this.MouseEventArgs.GetPosition(this.UserControl);

                        // Positive when the pointer has moved up since the press.
                        double offset = this.RulerProperties.MouseLeftDownInformation.Item1.Y - mousePosition.Y;
                        if (offset == 0)
                        {
                            return;
                        }
                        // Pixels per value unit over the usable height. Example: ActualHeight 220,
                        // TotalOffset 20 and Range 50 give 4.
                        double scale = ((this.UserControl.ActualHeight - this.RulerProperties.TotalOffset) / this.RulerProperties.Range);
                        // Converts travel to value units from the start value. Example: start 80,
                        // offset 40, StartOffset 0 and scale 4 give 80 − 10 = 70.
                        Double displayValue = this.RulerProperties.MouseLeftDownInformation.Item2 - ((offset - this.RulerProperties.StartOffset) / scale);
                        // Keeps the top of the window at or below Maximum.
                        if (displayValue > this.RulerProperties.Maximum)
                        {
                            displayValue = this.RulerProperties.Maximum;
                        }
                        // Keeps the bottom (displayValue − Range) at or above Minimum. Example:
                        // with Minimum 0 and Range 50, a value of 30 becomes 50. This check runs
                        // last, so it decides the result when both limits are crossed.
                        if (displayValue - this.RulerProperties.Range < this.RulerProperties.Minimum)
                        {
                            displayValue = this.RulerProperties.Minimum + this.RulerProperties.Range;
                        }
                        this.RulerProperties.DisplayValue = displayValue;
                    }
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
            this.MouseEventArgs = parameter as MouseEventArgs;
            if (this.ViewModel == null)
            {
                this._viewModel = this.UserControl.DataContext as AudioFilterSettingViewModel;
            }
            if (this.MouseEventArgs == null || this.ViewModel == null)
            {
                return false;
            }
            return true;
        }
    }
}
