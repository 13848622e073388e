/*
 * Zooms a vertical ruler in or out on a mouse-wheel turn and keeps the value under the pointer
 * where it is. CanExecute does the selecting: it stores the wheel arguments, finds the view model
 * in the control's DataContext and puts the next range/increment pair into Item. Execute then uses
 * Item to work out a new top value and writes Range, Incremental and DisplayValue. Execute depends
 * on CanExecute running earlier in the same call, because it reads the fields that CanExecute
 * sets.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Gui.Properties;
using Quaneno.Audio.Gui.Collection;

namespace Quaneno.Audio.Gui.Command
{
    public class FilterMouseWheelCommand : AbstractGuiCommand<AudioFilterSettingViewModel>
    {


        internal FilterMouseWheelCommand(UserControl userControl, Linear_RulerProperties rulerProperties) 
            : base(viewModel: default)
        {
            this.RulerProperties = rulerProperties;
            this.UserControl = userControl;
        }

        internal Linear_RulerProperties RulerProperties { get; }

        internal UserControl UserControl { get; }

        protected MouseWheelEventArgs MouseWheelEventArgs { get; private set; }

        protected Tuple<byte, int> Item { get; private set; } = Tuple.Create<byte, int>(0, 0);

        /// <summary>
        /// Ordered from the largest range to the smallest. Item2 becomes Range and Item1 becomes
        /// Incremental, so a ruler whose Range is not one of these Item2 values never zooms.
        /// </summary>
        private readonly List<Tuple<byte, int>> COLLECTION = new List<Tuple<byte, int>>
        {
            Tuple.Create<byte, int> (12, 120),
            Tuple.Create<byte, int> (6, 60),
            Tuple.Create<byte, int> (4, 40),
            Tuple.Create<byte, int> (2, 20),
        };

        private AudioFilterSettingViewModel _viewModel = null;

        /// <summary>
        /// The constructor passes default to the base, so in practice the view model comes from the
        /// DataContext, which CanExecute looks up lazily.
        /// </summary>
        protected override AudioFilterSettingViewModel ViewModel
            => this._viewModel ?? base.ViewModel;

        internal Window Window { get; private set; }

        public override void Execute(object parameter)
        {
            try
            {
                if (this.ViewModel != null) this.ViewModel.AllowDrop = false;

                if (!this.CanExecute(parameter))
                    return;

                Point mousePosition = this.MouseWheelEventArgs.GetPosition(this.UserControl);
                // Pixels per unit at the current range. For example, ActualHeight 520, TotalOffset
                // 40 and Range 120 give 480 / 120 = 4.
                double eachOffset = (this.UserControl.ActualHeight - this.RulerProperties.TotalOffset) / this.RulerProperties.Range;
                // The value under the pointer. With DisplayValue 100 and the pointer 240 px below
                // StartOffset, this is 100 - 240 / 4 = 40.
                double displayValue = this.RulerProperties.DisplayValue - (mousePosition.Y - this.RulerProperties.StartOffset) / eachOffset;

                eachOffset = (this.UserControl.ActualHeight - this.RulerProperties.TotalOffset) / this.Item.Item2;

                // The new top value that keeps 40 under the pointer. With a new range of 60 there
                // are 480 / 60 = 8 px per unit, so 40 + 240 / 8 = 70.
                double newValue = displayValue + ((mousePosition.Y - this.RulerProperties.StartOffset) / eachOffset);

                if (newValue > this.RulerProperties.Maximum)
                    newValue = this.RulerProperties.Maximum;

                // This check runs after the Maximum clamp, so it wins when both apply, and the
                // view then starts at Minimum plus the range.
                if (newValue - this.Item.Item2 < this.RulerProperties.Minimum)
                    newValue = this.RulerProperties.Minimum + this.Item.Item2;

                this.RulerProperties.Range = this.Item.Item2;
                this.RulerProperties.Incremental = this.Item.Item1;
                this.RulerProperties.DisplayValue = newValue;


            }
            catch { } 
            finally
            {
                if (this.ViewModel != null) this.ViewModel.AllowDrop = true;

                // Runs even when nothing changed. The hand cursor appears only while less than the
                // full Maximum - Minimum span is shown.
                if (this.RulerProperties.Maximum - this.RulerProperties.Minimum == this.RulerProperties.Range)
                    this.UserControl.Cursor = default(Cursor);
                else this.UserControl.Cursor = Cursors.Hand;
            }

        }

        public override bool CanExecute(object parameter)
        {
            this.MouseWheelEventArgs = parameter as MouseWheelEventArgs;

            if (this.ViewModel == null) this._viewModel = this.UserControl.DataContext as AudioFilterSettingViewModel;

            // Refuses when the control has no width or its height does not exceed TotalOffset,
            // since either would make the pixels per unit in Execute zero or negative.
            if (this.MouseWheelEventArgs == null || this.ViewModel == null || Math.Round(this.UserControl.ActualWidth, 4) <= 0 || Math.Round(this.RulerProperties.TotalOffset - this.UserControl.ActualHeight, 4) >= 0)
                return default(bool);

            if (this.MouseWheelEventArgs.Delta > 0)
            {
                // Wheel up moves to the next smaller range, but only if the full span is at least
                // that range. Example: with Range 120 and span 200, entry 0 matches and 60 <= 200,
                // so Item becomes (6, 60).
                for (int i = 0; i < this.COLLECTION.Count - 1; i++)
                {

                    if (this.RulerProperties.Range == this.COLLECTION[i].Item2 && (this.RulerProperties.Maximum - this.RulerProperties.Minimum) >= this.COLLECTION[i + 1].Item2)
                    {
                        this.Item = this.COLLECTION[i + 1];
                        return true;
                    }
                }
            }

            if (this.MouseWheelEventArgs.Delta < 0)
            {
                // Wheel down moves back to the next larger range under the same span check. A
                // Delta of zero matches neither branch and returns false.
                for (int i = this.COLLECTION.Count - 1; i > 0; i--)
                {
                    if (this.RulerProperties.Range == this.COLLECTION[i].Item2 && (this.RulerProperties.Maximum - this.RulerProperties.Minimum) >= this.COLLECTION[i - 1].Item2)
                    {
                        this.Item = this.COLLECTION[i - 1];
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
