/*
 * Row label cell holding an identifier-like text, its grid position, and the focus and colour
 * state of an edit box. Text writes are trimmed, checked against the identifier pattern and
 * reported through TextChanged with the old and new values. The got/lost focus commands flip the
 * focus flag, which raises FocusChanged. LostFocus clears keyboard focus from code while
 * FrozenText blocks text writes, and Valid picks the text colour shown when the box isn't focused.
 */
using Quaneno.Gui.Wpf.Core.Mvvm;
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GalaSoft.MvvmLight.CommandWpf;

namespace Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Cell
{
    public class LabelCell : CellBase
    {
        /// <summary>
        /// Accepts a letter or underscore followed by letters, digits or underscores: "Row_1"
        /// passes, "1Row" and "a b" don't.
        /// </summary>
        static readonly Regex LabelReg = new Regex(@"^[a-zA-Z_][a-zA-Z0-9_]*$", RegexOptions.IgnoreCase);

        public LabelCell()
        {
            this.Width = CellWidth;
            this.Height = CellHeigh;
        }

        private string _Text;
        public string Text
        {
            get { return _Text; }
            set
            {
                // FrozenText is set only during LostFocus, so any write made while focus is being
                // cleared is dropped.
                if (this.FrozenText)
                {
                    return;
                }

                value = value.Trim();

                // A rejected or unchanged value is ignored silently: Text keeps its previous value
                // and no event fires.
                if (_Text != value && LabelReg.IsMatch(value))
                {
                    var oldValue = _Text;
                    _Text = value;
                    RaisePropertyChanged(nameof(Text));
                    // Listeners get the cell and both texts, so the change can be applied again in
                    // either direction.
                    this.TextChanged?.Invoke(
                        new TextChangeEventArgs()
                        {
                            Cell = this,
                            OldValue = oldValue,
                            NewValue = value,
                        }
                        );
                }
            }
        }

        internal class TextChangeEventArgs : EventArgs
        {
            public LabelCell Cell { get; internal set; }
            public string OldValue { get; internal set; }
            public string NewValue { get; internal set; }
        }

        internal event Action<TextChangeEventArgs> TextChanged;

        private double _Offset;
        public double Offset
        {
            get { return _Offset; }
            set
            {
                if (_Offset != value)
                {
                    _Offset = value;
                    RaisePropertyChanged(nameof(Margin));
                }
            }
        }

        private Point _location;
        public override Point Location
        {
            get { return _location; }
            set
            {
                if (_location != value)
                {
                    _location = value;
                    RaisePropertyChanged(nameof(Margin));
                }
            }
        }

        public Thickness Margin
        {
            // Labels stack vertically. With Location.Y 2 and Offset 30, top is 2 × 27 − 30 = 24;
            // left is X × 101, and Offset plays no part in it.
            get { return new Thickness(this.Location.X * (this.Width + 1 + 0), this.Location.Y * (this.Height + 1) - Offset, 0, 0); }
        }

        private bool _Focus;
        public bool Focus
        {
            get { return _Focus; }

            // The setter is private, so only the focus commands change the flag. FocusChanged
            // fires only on a real change.
            private set
            {
                if (_Focus != value)
                {
                    _Focus = value;
                    RaisePropertyChanged(nameof(Focus));

                    this.FocusChanged?.Invoke(this);
                }
            }
        }

        private bool FrozenText { get; set; } = false;

        internal event Action<LabelCell> FocusChanged;

        /// <summary>
        /// Does nothing unless this cell has focus and some UIElement holds keyboard focus. It then
        /// clears both keyboard focus and logical focus in that element's focus scope.
        /// </summary>
        internal void LostFocus()
        {
            if (this.Focus)
            {
                if (Keyboard.FocusedElement is UIElement currentFocus)
                {
                    // Blocks Text writes for the two clearing calls only; the flag is reset right
                    // after them.
                    this.FrozenText = true;

                    //Clear current Keyboard Focus
                    Keyboard.ClearFocus();

                    //Clear current Focus
                    FocusManager.SetFocusedElement(FocusManager.GetFocusScope(currentFocus), null);

                    this.FrozenText = false;
                }
            }
        }

        /// <summary>
        /// Each get builds a new command. On got focus it sets Focus and, when the source is a
        /// TextBox, shows black text on white with a 2-unit border.
        /// </summary>
        public ICommand GotFocusCommand
        {
            get
            {
                return new RelayCommand<RoutedEventArgs>(
                    e =>
                    {
                        this.Focus = true;

                        if (e.Source is TextBox tb)
                        {
                            this.Foreground = Brushes.Black;
                            tb.Background = Brushes.White;
                            tb.BorderThickness = new Thickness(2);
                        }
                    });
            }
        }

        public ICommand LostFocusCommand
        {
            get
            {
                // Restores the teal idle look. The text colour comes from _Valid: white when
                // valid, red otherwise.
                return new RelayCommand<RoutedEventArgs>(
                    e =>
                    {
                        this.Focus = false;

                        if (e.Source is TextBox tb)
                        {
                            this.Foreground = _Valid ? Brushes.White : Brushes.Red;
                            tb.Background = Brushes.Teal;
                            tb.BorderThickness = new Thickness(0);
                        }
                    });
            }
        }

        private Brush _Foreground = Brushes.White;
        public Brush Foreground
        {
            get => _Foreground;
            set
            {
                if (!ReferenceEquals(_Foreground, value)) //only if reference different
                {
                    _Foreground = value;
                    RaisePropertyChanged(nameof(Foreground));
                }
            }
        }

        private bool _Valid = true;
        public bool Valid
        {
            get => _Valid;
            // Applies the colour at once, whether or not the box is focused. No notification is
            // raised for Valid itself.
            set
            {
                _Valid = value;
                this.Foreground = _Valid ? Brushes.White : Brushes.Red;
            }
        }
    }
}
