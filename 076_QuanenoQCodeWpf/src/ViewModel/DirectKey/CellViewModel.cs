using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;

namespace Quaneno.QCode.Wpf.ViewModel.DirectKey
{
    /// <summary>
    /// One cell of a pin grid: the values it offers and the one chosen. A new list keeps the
    /// choice when the list holds it and otherwise chooses the first value; no list (or an empty
    /// one) leaves the cell at its default value, which the commands read as not set.
    /// </summary>
    public class CellViewModel<T> : ViewModelBase
    {
        private T[] _options;
        private T _current;

        public T[] Options
        {
            get => _options;
            set
            {
                if (_options != value)
                {
                    _options = value;
                    RaisePropertyChanged(nameof(Options));
                    if (_options == null || _options.Length == 0)
                    {
                        Current = default(T);
                    }
                    else if (!_options.Contains(_current))
                    {
                        Current = _options[0];
                    }
                }
            }
        }

        public T Current
        {
            get => _current;
            set
            {
                if (!EqualityComparer<T>.Default.Equals(_current, value))
                {
                    _current = value;
                    RaisePropertyChanged(nameof(Current));
                }
            }
        }

        /// <summary>
        /// Chooses the value after the current one, the first after the last; a click on the cell
        /// steps through the values this way.
        /// </summary>
        public void Next()
        {
            if (_options == null || _options.Length == 0)
            {
                return;
            }
            var index = Array.IndexOf(_options, _current);
            Current = _options[(index + 1) % _options.Length];
        }
    }
}
