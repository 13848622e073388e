namespace Quaneno.QFan.Wpf.ViewModel
{
    using System.Collections.ObjectModel;
    using GalaSoft.MvvmLight;
    using Model;

    /// <summary>
    /// Columns of a picture round the fan, written through to the loaded item's picture service.
    /// </summary>
    public class ViewModel_Resolution : ViewModelBase
    {
        private DataItem Current { get; set; }

        private int _Value = 128;

        public ViewModel_Resolution(DataService service)
        {
            service.OnLoad += (DataItem item) =>
            {
                Current = null;
                Value = item.PicService.Resolution;
                Current = item;
            };
        }

        /// <summary>
        /// The resolutions the kernels are built for.
        /// </summary>
        public ObservableCollection<int> Items { get; } = new ObservableCollection<int> { 128, 256 };

        public int Value
        {
            get => _Value;
            set
            {
                if (_Value != value)
                {
                    _Value = value;
                    RaisePropertyChanged(nameof(Value));
                    if (Current != null)
                    {
                        Current.PicService.Resolution = value;
                    }
                }
            }
        }
    }
}
