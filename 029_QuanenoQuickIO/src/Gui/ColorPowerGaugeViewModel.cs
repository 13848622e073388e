/*
 * Holds the settings of a color power gauge as undoable options and exposes WPF commands that
 * edit, reset, confirm or discard them. Iinitialization sets a flag and rebuilds the points from
 * the confirmed snapshot, and Cancel and Verify do nothing until that flag is set. The window
 * commands take the dialog Window as their command parameter and capture it in CanExecute. After a
 * reset or a color type change, they push bound values back into any TextBox that shows a
 * validation error. Verify copies the points into the snapshot, confirms each option, and records
 * a QColorPowerGaugeAction on the undo stack when that action succeeds.
 */
using Quaneno.Audio.Telrevan;
using Quaneno.Quick_IO.Command;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Quaneno.Quick_IO.Gui
{
    /// <summary>
    /// Each command property below returns a new command instance bound to this object, so a
    /// command keeps nothing between uses except what it captures in CanExecute.
    /// </summary>
    public class ColorPowerGaugeViewModel
    {
        protected ViewModel ViewModel { get; }

        /// <summary>
        /// Set by Iinitialization and cleared by Cancel; Cancel and Verify return early while it is
        /// false.
        /// </summary>
        protected bool IsIinitialization { get; private set; }

        /// <summary>Get the <seealso cref="CirclePaletteColorType"/> content.</summary>
        public UndoBaseOption<CirclePaletteColorType> CirclePaletteColorType { get; }

        /// <summary>
        /// The confirmed copy of the points is kept in UndoValue: Verify fills it with a fresh
        /// collection and Reset rebuilds Value from it.
        /// </summary>
        public UndoBaseOption<ObservableCollection<Point>> ColorPoints { get; }

        public UndoBaseOption<ColorType> ColorType { get; }

        public UndoBaseOption<int> FirstOffset { get; }

        public UndoBaseOption<int> SecondOffset { get; }

        public UndoBaseOption<int> ThirdOffset { get; }

        internal ColorPowerGaugeViewModel(ViewModel viewModel)
        {
            this.ViewModel = viewModel;
            this.CirclePaletteColorType = new UndoBaseOption<CirclePaletteColorType>(Audio.Telrevan.CirclePaletteColorType.RGB);
            this.ColorPoints = new UndoBaseOption<ObservableCollection<Point>>(new ObservableCollection<Point>());
            this.ColorType = new UndoBaseOption<ColorType>(Audio.Telrevan.ColorType.Original);
            this.FirstOffset = new UndoBaseOption<int>(0);
            this.SecondOffset = new UndoBaseOption<int>(0);
            this.ThirdOffset = new UndoBaseOption<int>(0);
        }

        #region Method

        private abstract class AbstractColorPowerGaugeCommand : ICommands
        {
            protected new ColorPowerGaugeViewModel ViewModel { get; }

            protected AbstractColorPowerGaugeCommand(ColorPowerGaugeViewModel viewModel)
            {
                this.ViewModel = viewModel;
            }

            /// <summary>
            /// Only checks that a gauge object is present; the command parameter plays no part
            /// here.
            /// </summary>
            public override bool CanExecute(object parameter)
            {
                return this.ViewModel != null;
            }
        }

        private abstract class AbstractColorPowerGaugeWindowCommand : AbstractColorPowerGaugeCommand
        {
            protected Window Window
            {
                get;
                private set;
            }

            /// <summary>
            /// Caches the TextBoxes found under the last window together with that window, so the
            /// visual tree is searched again only when a different window is passed.
            /// </summary>
            protected Tuple<Window,List<TextBox>> Elements
            {
                get;
                private set;
            } = new Tuple<Window,List<TextBox>>(null,new List<TextBox>());

            protected AbstractColorPowerGaugeWindowCommand(ColorPowerGaugeViewModel viewModel) : base(viewModel)
            {

            }

            /// <summary>
            /// Stores the parameter as the Window before testing it, so Execute must call
            /// CanExecute first for Window to be set; any parameter that is not a Window yields
            /// false.
            /// </summary>
            public override bool CanExecute(object parameter)
            {
                this.Window = parameter as Window;
                return base.CanExecute(parameter) && this.Window != null;
            }

            /// <summary>
            /// Refreshes only the TextBoxes that currently report validation errors: UpdateTarget
            /// on their Text binding rewrites the text from the bound source, so rejected input
            /// left in a box is replaced by the value the model now holds.
            /// </summary>
            protected void UpdateTarget()
            {
                // 存在しない場合は再取得する。
                if (this.Elements.Item1 != this.Window)
                {
                    this.Elements = new Tuple<Window, List<TextBox>>(this.Window,
                                                                     DependencyFactory.GetChildOfTypes<TextBox>(this.Window));
                }

                foreach (var binding in this.Elements.Item2.Where(element => Validation.GetErrors(element).Count != 0).
                                          Select(element => BindingOperations.GetBindingExpression(element,
                                                                                                   TextBox.TextProperty)))
                {
                    // A TextBox whose Text has no binding gives a null expression and is skipped.
                    binding?.UpdateTarget();
                }
            }
        }

        #endregion Method

        #region Command

        private class ColorPowerGaugeCirclePaletteColorTypeChnageCommand : AbstractColorPowerGaugeCommand
        {
            protected CirclePaletteColorType Type { get;
                private set;
            }

            public ColorPowerGaugeCirclePaletteColorTypeChnageCommand(ColorPowerGaugeViewModel viewModel) : base(viewModel)
            {
            }

            public override void Execute(object parameter)
            {
                if (!this.CanExecute(parameter)) return;
                // Parameters that are not enum values are ignored; an enum value is cast to
                // CirclePaletteColorType.
                if (parameter.GetType().IsEnum == false) return;
                this.Type = (CirclePaletteColorType)parameter;

                this.ViewModel?.CirclePaletteColorTypeChnage(this.Type);
            }
        }

        private class ColorPowerGaugeResetCommand : AbstractColorPowerGaugeWindowCommand
        {
            public ColorPowerGaugeResetCommand(ColorPowerGaugeViewModel viewModel) : base(viewModel)
            {
            }

            public override void Execute(object parameter)
            {
                if (!this.CanExecute(parameter))
                    return;

                this.ViewModel?.Reset();
                // Runs after Reset so that boxes holding rejected input show the reset values.
                this.UpdateTarget();
            }
        }

        private class ColorPowerGaugeVerifyCommand : AbstractColorPowerGaugeWindowCommand
        {
            public ColorPowerGaugeVerifyCommand(ColorPowerGaugeViewModel viewModel) : base(viewModel)
            {
            }

            public override void Execute(object parameter)
            {
                if (!this.CanExecute(parameter))
                    return;

                try
                {
                    this.ViewModel.Verify();
                }
                catch (OutOfMemoryException)
                {
                    // An out-of-memory failure during Verify is reported with E0013, and the
                    // window still closes below.
                    MessageFactory.MessageBoxShow(ErrorCode.E0013,
                                                  this.Window,
                                                  MessageBoxButton.OK);
                }

                this.Window.Close();
            }

            public override bool CanExecute(object parameter)
            {
                // Confirming is allowed only while all three offsets report Success, in addition
                // to having a Window parameter.
                return base.CanExecute(parameter) &&
                       this.ViewModel.FirstOffset.Success &&
                       this.ViewModel.SecondOffset.Success &&
                       this.ViewModel.ThirdOffset.Success;
            }
        }

        private class ColorPowerGaugeCancelCommand : AbstractColorPowerGaugeWindowCommand
        {
            public ColorPowerGaugeCancelCommand(ColorPowerGaugeViewModel viewModel) : base(viewModel)
            {
            }

            public override void Execute(object parameter)
            {
                if (!this.CanExecute(parameter))
                    return;

                this.ViewModel.Cancel();
                this.Window.Close();
            }
        }

        private class ColorPowerGaugeColorTypeChnageCommand : AbstractColorPowerGaugeWindowCommand
        {
            public ColorPowerGaugeColorTypeChnageCommand(ColorPowerGaugeViewModel viewModel) : base(viewModel)
            {
            }

            public override void Execute(object parameter)
            {
                if (!this.CanExecute(parameter))
                    return;

                this.ViewModel?.ColorTypeChnage();
                // Runs after the type cycles so that any box holding rejected text shows the value
                // from its source again.
                this.UpdateTarget();
            }
        }

        private class ColorPowerGaugeReverseCommand : AbstractColorPowerGaugeCommand
        {
            public ColorPowerGaugeReverseCommand(ColorPowerGaugeViewModel viewModel) : base(viewModel)
            {
            }

            public override void Execute(object parameter)
            {
                if (!this.CanExecute(parameter))
                    return;

                this.ViewModel?.Reverse();
            }
        }
        
        #region Public

        /// <summary>
        /// Calls Cancel on every option, the points included, then clears the flag so that a second
        /// Cancel does nothing.
        /// </summary>
        internal virtual void Cancel()
        {
            if (this.IsIinitialization == false)
                return;

            this.ColorPoints.Cancel();
            this.CirclePaletteColorType.Cancel();
            this.ColorType.Cancel();
            this.FirstOffset.Cancel();
            this.SecondOffset.Cancel();
            this.ThirdOffset.Cancel();

            this.IsIinitialization = false;
        }

        internal virtual void Verify()
        {
            if (this.IsIinitialization == false)
                return;

            // Copies each point into a new collection so the snapshot is not the same instance as
            // Value, and later edits to the Value collection do not reach it.
            var colorPoints = new ObservableCollection<Point>();
            foreach (var value in this.ColorPoints.Value)
            {
                colorPoints.Add(new Point(value.X, value.Y));
            }

            this.ColorPoints.UndoValue = colorPoints;
            this.CirclePaletteColorType.Verify();
            this.ColorType.Verify();
            this.FirstOffset.Verify();
            this.SecondOffset.Verify();
            this.ThirdOffset.Verify();

            // The action is pushed to the undo manager only when its Execute returns true.
            var setting = new QColorPowerGaugeAction(this.ViewModel);
            if (setting.Execute())
            {
                this.ViewModel.UndoManager.Push(setting);
            }
        }
        
        /// <summary>
        /// Runs without checking the flag, rebuilding Value from the confirmed points and
        /// cancelling the other options. Example: a snapshot of 1 point, or of 31, is outside the
        /// range 2 to 30, so Value becomes the two default points (120.5, 320.5) and (320.5,
        /// 120.5); a snapshot of 5 points is copied as it is.
        /// </summary>
        internal virtual void Reset()
        {
            var color_points = new ObservableCollection<Point>();
            foreach (var value in this.ColorPoints.UndoValue)
            {
                color_points.Add(new Point(value.X, value.Y));
            }

            this.CirclePaletteColorType.Cancel();
            this.ColorType.Cancel();
            this.FirstOffset.Cancel();
            this.SecondOffset.Cancel();
            this.ThirdOffset.Cancel();

            if (color_points.Count < 2 ||
                color_points.Count > 30)
            {
                color_points.Clear();
                color_points.Add(new Point(120.5, 320.5));
                color_points.Add(new Point(320.5, 120.5));
            }

            this.ColorPoints.Value = color_points;
        }

        public void Reverse()
        {
            // Copies the points, reverses their order and assigns a new collection, leaving the
            // previous collection unchanged. Example: A, B, C becomes C, B, A.
            var results = this.ColorPoints.Value.Select(value => new Point(value.X, value.Y)).ToList();
            results.Reverse();
            
            this.ColorPoints.Value = new ObservableCollection<Point>(results);
        }
        
        /// <summary>
        /// Sets the flag before Reset so that a later Cancel or Verify takes effect.
        /// </summary>
        internal void Iinitialization()
        {
            this.IsIinitialization = true;

            this.Reset();
        }

        internal void ColorTypeChnage()
        {
            // Steps to the next value in the order Enum.GetValues returns, wrapping to the first.
            // Example: with three values, the one at index 2 gives 3 >= 3 and wraps to index 0,
            // and a value not in the list also goes to index 0.
            var types = Enum.GetValues(typeof(ColorType)).Cast<ColorType>().ToList();
            if (types.IndexOf(this.ColorType.Value) == -1 ||
                types.IndexOf(this.ColorType.Value) + 1 >= types.Count)
            {
                this.ColorType.Value = types[0];
            }
            else
            {
                this.ColorType.Value = types[types.IndexOf(this.ColorType.Value) + 1];
            }
        }

        #endregion Public

        /// <summary>Get the <seealso cref="ColorPowerGaugeCancelCommand"/>.</summary>
        public ICommand CancelCommand { get { return new ColorPowerGaugeCancelCommand(this); } }

        /// <summary>Get the <seealso cref="ColorPowerGaugeVerifyCommand"/>.</summary>
        public ICommand VerifyCommand { get { return new ColorPowerGaugeVerifyCommand(this); } }

        /// <summary>Get the <seealso cref="ColorPowerGaugeResetCommand"/>.</summary>
        public ICommand ResetCommand { get { return new ColorPowerGaugeResetCommand(this); } }

        /// <summary>Get the <seealso cref="ColorPowerGaugeReverseCommand"/>.</summary>
        public ICommand ReverseCommand { get { return new ColorPowerGaugeReverseCommand(this); } }

        /// <summary>Get the <seealso cref="ColorPowerGaugeColorTypeChnageCommand"/>.</summary>
        public ICommand ColorTypeChnageCommand { get { return new ColorPowerGaugeColorTypeChnageCommand(this); } }

        /// <summary>Get the <seealso cref="ColorPowerGaugeCirclePaletteColorTypeChnageCommand"/>.</summary>
        public ICommand CirclePaletteColorTypeChnageCommand { get { return new ColorPowerGaugeCirclePaletteColorTypeChnageCommand(this); } }

        /// <summary>パレットの色選択を操作する。</summary>
        internal void CirclePaletteColorTypeChnage(CirclePaletteColorType type)
        {
            this.CirclePaletteColorType.Value = type;
        }

        #endregion Command
    }
}
