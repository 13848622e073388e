/*
 * Holds the state shown by the autocomplete tooltip: its visibility, text, bracket strings, a
 * background brush, and per-parameter text and foreground brushes. Setting ParametersTooltip also
 * switches the parameter section between visible and collapsed.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using Quaneno.Gui.Wpf.Core.Mvvm;
using GalaSoft.MvvmLight;

namespace Quaneno.Gui.Wpf.Dialog.AutoComplete
{
    internal class AutoCompleteTooltipViewModel : ViewModelBase
    {
        /// <summary>
        /// Starts as null until a caller assigns a brush.
        /// </summary>
        private Brush _backgroundBrush;

        private ObservableCollection<string> _parameterTooltip;
        private ObservableCollection<Brush> _parameterForeground;

        /// <summary>
        /// Fills 18 slots in each parameter collection, empty text and black brushes, so indexes 0
        /// through 17 can be read or replaced right away. Writers must replace these items by
        /// index. Adding would shift the count past 18, and any index of 18 or more would throw.
        /// </summary>
        public AutoCompleteTooltipViewModel()
        {
            _parameterTooltip = new ObservableCollection<string>();
            _parameterForeground = new ObservableCollection<Brush>();
            for (var i = 0; i < 18; ++i)
            {
                _parameterTooltip.Add(string.Empty);
                _parameterForeground.Add(Brushes.Black);
            }
        }

        /// <summary>
        /// Defaults to true, so the tooltip is shown until a caller turns it off.
        /// </summary>
        private bool _showToolTip = true;

        public bool ShowToolTip
        {
            get
            {
                return this._showToolTip;
            }
            set
            {
                if (this._showToolTip == value)
                {
                    return;
                }

                this._showToolTip = value;
                this.RaisePropertyChanged("ShowToolTip");
            }
        }

        private string _tooltipText = string.Empty;

        public string TooltipText
        {
            get
            {
                return this._tooltipText;
            }
            set
            {
                if (this._tooltipText == value)
                {
                    return;
                }

                this._tooltipText = value;
                this.RaisePropertyChanged("TooltipText");
            }
        }

        private string _leftBracket = string.Empty;

        public string LeftBracket
        {
            get
            {
                return this._leftBracket;
            }
            set
            {
                if (this._leftBracket == value)
                {
                    return;
                }

                this._leftBracket = value;
                this.RaisePropertyChanged("LeftBracket");
            }
        }

        private string _rightBracket = string.Empty;

        public string RightBracket
        {
            get
            {
                return this._rightBracket;
            }
            set
            {
                if (this._rightBracket == value)
                {
                    return;
                }

                this._rightBracket = value;
                this.RaisePropertyChanged("RightBracket");
            }
        }

        private string _parametersTooltip = string.Empty;

        public string ParametersTooltip
        {
            get
            {
                return this._parametersTooltip;
            }
            set
            {
                if (this._parametersTooltip == value)
                {
                    return;
                }

                this._parametersTooltip = value;
                this.RaisePropertyChanged("ParametersTooltip");
                // Null and empty text both collapse the parameter section, and any other text
                // shows it. The visibility setter skips equal values, so repeated text changes
                // raise no extra visibility notifications.
                ParameterTooltipVisibility = string.IsNullOrEmpty(this._parametersTooltip) ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        private Visibility _parameterTooltipVisibility = Visibility.Collapsed;

        public Visibility ParameterTooltipVisibility
        {
            get
            {
                return this._parameterTooltipVisibility;
            }
            set
            {
                if (this._parameterTooltipVisibility == value)
                {
                    return;
                }

                this._parameterTooltipVisibility = value;
                this.RaisePropertyChanged("ParameterTooltipVisibility");
            }
        }

        /// <summary>
        /// Unlike the other setters, this one has no equality check, so assigning the same brush
        /// still raises a change notification.
        /// </summary>
        public Brush BackgroundBrush
        {
            get
            {
                return _backgroundBrush;
            }
            set
            {
                _backgroundBrush = value;
                this.RaisePropertyChanged("BackgroundBrush");
            }
        }

        /// <summary>
        /// The two collections are parallel by index: slot i of ParameterForeground colours the
        /// text in slot i of ParameterTooltip.
        /// </summary>
        public ObservableCollection<string> ParameterTooltip
        {
            get
            {
                return _parameterTooltip;
            }
        }

        public ObservableCollection<Brush> ParameterForeground
        {
            get { return _parameterForeground; }
        }
    }
}
