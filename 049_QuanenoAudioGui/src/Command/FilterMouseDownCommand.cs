using Quaneno.Audio.Gui.Core;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Quaneno.Audio.Gui.Command
{
    /// <summary>
    /// Begins a drag on the linear ruler control when the left mouse button goes down. The view
    /// model is not passed in. The first CanExecute takes it from the control's DataContext and
    /// caches it. Execute records the start point and value in the shared ruler properties, which
    /// the move and up commands read and reset.
    /// </summary>
    public class FilterMouseDownCommand : AbstractGuiCommand<AudioFilterSettingViewModel>
    {
        #region Properties
        private AudioFilterSettingViewModel _viewModel;
        /// <summary>
        /// Prefers the view model cached from DataContext. The base value is null, because the
        /// constructor passes default.
        /// </summary>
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

        internal FilterMouseDownCommand(UserControl userControl, Linear_RulerProperties rulerProperties) : base(viewModel: default)
        {
            this.RulerProperties = rulerProperties;
            this.UserControl = userControl;
        }
        public override void Execute(object parameter)
        {
            try
            {
                // The view model may not be resolved yet; it is set once CanExecute finds it.
                if (this.ViewModel != null)
                {
                    this.ViewModel.AllowDrop = false;
                }
                // A missing event or view model ends the call here. The finally block still resets
                // AllowDrop if a view model exists.
                if (this.CanExecute(parameter) == false)
                {
                    return;
                }
                if (this.MouseButtonEventArgs.ChangedButton == MouseButton.Left)
                {
                    Point mousePosition = this.MouseButtonEventArgs.GetPosition(this.UserControl);
                    // Stores the drag origin as the press position relative to the control and the
                    // DisplayValue at that moment. The move command measures its offset against
                    // both.
                    this.RulerProperties.MouseLeftDownInformation = Tuple.Create(mousePosition, this.RulerProperties.DisplayValue);
                    // Capturing keeps move and up events coming to this control after the pointer
                    // leaves it.
                    this.UserControl.CaptureMouse();
                }
            }
            catch
            {
            }
            finally
            {
                if (this.ViewModel != null)
                {
                    this.ViewModel.AllowDrop = true;
                }
            }
        }

        /// <summary>
        /// Stores the event args for Execute to read, and resolves the view model once. Both must
        /// be present.
        /// </summary>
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
