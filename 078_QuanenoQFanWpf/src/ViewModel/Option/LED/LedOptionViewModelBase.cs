/*
 * On each project load an option reads its value from the new item and only then makes that item
 * Current, so the Value setter writes back user changes but never the value it has just read.
 * Subclasses supply only Read and Write for one field of the item.
 */
using GalaSoft.MvvmLight;
using Quaneno.QFan.Wpf.Model;

namespace Quaneno.QFan.Wpf.ViewModel.Option.LED
{
    /// <summary>
    /// One option of the addressable LEDs: shown only in that mode, its value read from the
    /// loaded project and written back to it.
    /// </summary>
    public abstract class LedOptionViewModelBase<T> : ViewModelBase
    {
        private bool _Visible;
        private T _Value;

        protected LedOptionViewModelBase(DataService service)
        {
            service.OnLoad += (DataItem item) =>
            {
                // Current is cleared first so that assigning the value just read does not trigger
                // Write into the previous project or back into the new one.
                Current = null;
                Value = Read(item);
                Current = item;
            };
        }

        protected DataItem Current { get; private set; }

        protected abstract T Read(DataItem item);

        protected abstract void Write(DataItem item, T value);

        public bool Visible
        {
            get => _Visible;
            set
            {
                if (_Visible != value)
                {
                    _Visible = value;
                    RaisePropertyChanged(nameof(Visible));
                }
            }
        }

        public T Value
        {
            get => _Value;
            set
            {
                // The static Equals call also handles null when T is a reference type.
                if (!Equals(_Value, value))
                {
                    _Value = value;
                    RaisePropertyChanged(nameof(Value));
                    if (Current != null)
                    {
                        Write(Current, value);
                    }
                }
            }
        }
    }
}
