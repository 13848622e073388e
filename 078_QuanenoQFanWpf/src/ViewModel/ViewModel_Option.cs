/*
 * Backs the project options panel: client name, chip, power-on delay and image type. On load it
 * remembers the loaded item and copies its values. Edits to the name, delay and image type are
 * written back to that item. Chip is display text only, refreshed from the item's chip-changed
 * event. The chip itself is picked through the ChipBrowser command built on the data service.
 */
namespace Quaneno.QFan.Wpf.ViewModel
{
    using Command;
    using GalaSoft.MvvmLight;
    using Model;
    using NYEnum;

    using System.Collections.Generic;
    using System.Windows.Input;

    public class ViewModel_Option : GalaSoft.MvvmLight.ViewModelBase
    {
        /// <summary>
        /// The only two image types offered for selection.
        /// </summary>
        public IList<ImageType> ImageTypes { get; } = new List<ImageType>
        {
            ImageType.Circle,
            ImageType.Rectangle
        };

        private DataItem _Current;
        /// <summary>
        /// Defaults shown before the first project is loaded.
        /// </summary>
        private string clientName = "Quaneno";
        private string chip = "NX13P64A";
        private float powerOnDelay = 5;
        ImageType _ImageType;

        public ViewModel_Option(DataService service)
        {
            ChipBrowser = new ICBodyCommand(service);
            service.OnLoad += (item) =>
            {
                // Current is assigned first so the chip event moves to the new item and the
                // setters below write into it.
                Current = item;
                ClientName = item.ClientName;
                Chip = item.Chip.ToString();
                PowerOnDelay = item.PowerOnDelay;
                ImageType = item.ImageType;
            };
        }

        private DataItem Current
        {
            get { return _Current; }
            set
            {
                // Assigning the same item again does nothing, which keeps the event from being
                // attached twice.
                if (_Current != value)
                {
                    if (_Current != null)
                    {
                        // Detaching from the previous item stops a replaced project's chip changes
                        // from updating this view.
                        _Current.OnChipChanged -= OnChipChanged;
                    }

                    _Current = value;

                    if (_Current != null)
                    {
                        _Current.OnChipChanged += OnChipChanged;
                    }
                }
            }
        }

        void OnChipChanged(DataItem item)
        {
            // Keeps the displayed chip text in step with the item.
            Chip = item.Chip.ToString();
        }

        public string ClientName
        {
            get
            {
                return clientName;
            }
            set
            {
                if (clientName != value)
                {
                    clientName = value;
                    RaisePropertyChanged("ClientName");
                    // Current is null until the first load, so this, PowerOnDelay and ImageType
                    // are only written to it once a project is loaded.
                    if (Current != null)
                        Current.ClientName = value;
                }
            }
        }


        public string Chip
        {
            get
            {
                return chip;
            }
            set
            {
                // Never written back to Current; it only mirrors the item's chip as text.
                if (chip != value)
                {
                    chip = value;
                    RaisePropertyChanged("Chip");
                }
            }
        }

        public float PowerOnDelay
        {
            get
            {
                return powerOnDelay;
            }
            set
            {
                // Exact float comparison, so any different value, however small the difference, is
                // stored and written back.
                if (powerOnDelay != value)
                {
                    powerOnDelay = value;
                    RaisePropertyChanged("PowerOnDelay");
                    if (Current != null)
                        Current.PowerOnDelay = value;
                }
            }
        }

        public ICommand ChipBrowser { get; }

        public ImageType ImageType
        {
            get { return _ImageType; }
            set
            {
                if (_ImageType != value)
                {
                    _ImageType = value;
                    RaisePropertyChanged("ImageType");
                    if (Current != null)
                        Current.ImageType = value;
                }
            }
        }
    }
}
