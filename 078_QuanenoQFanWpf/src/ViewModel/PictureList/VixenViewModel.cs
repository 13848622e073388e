/*
 * Backs one picture-list tile that shows a Picture's attached Vixen data: its file name, frame
 * count, error colour and icon, plus sizes and margins that switch with the image type. A left
 * double-click opens an import dialog seeded with the current path and RGB setting. On
 * confirmation a worker thread either just copies the RGB value when the path is unchanged, or
 * reads the new file while a modal percentage window shows progress. Results are applied on the UI
 * dispatcher, which raises change notifications for the display properties, and the window is
 * closed in a finally block whatever the outcome.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Quaneno.QFan.Wpf.Files;
using Quaneno.QFan.Wpf.Files.CSV;
using Quaneno.QFan.Wpf.Model;
using Quaneno.QFan.Wpf.NYEnum;
using Quaneno.QFan.Wpf.Service;
using Quaneno.QFan.Wpf.ViewModel.ImportVixen;
using Quaneno.QFan.Wpf.ViewModel.Percentage;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Quaneno.QFan.Wpf.ViewModel.PictureList
{
    public class VixenViewModel : ViewModelBase
    {
        public VixenViewModel(Picture pic, DataItem item)
        {
            this.Pic = pic;
            this.Item = item;
            // The image type is taken from the item only here; afterwards only the ImageType
            // setter changes it.
            this._ImageType = item.ImageType;
        }

        private ImageType _ImageType;

        public ImageType ImageType
        {
            get => _ImageType;
            set
            {
                // Margin and CountMargin are computed from the image type, so bindings are told to
                // re-read them when it changes.
                if (this._ImageType != value)
                {
                    this._ImageType = value;
                    RaisePropertyChanged(nameof(Margin));
                    RaisePropertyChanged(nameof(CountMargin));
                }
            }
        }

        public DataItem Item { get; }

        private double _Width;
        public double Width
        {
            // Rectangles get 16 added on read, so a stored width of 100 reads as 116; the setter
            // stores the raw value.
            get => ImageType == ImageType.Rectangle ? _Width + 16 : _Width;
            set
            {
                if (this._Width != value)
                {
                    this._Width = value;
                    RaisePropertyChanged(nameof(Width));
                }

            }
        }

        private double _Height = 120;
        public double Height
        {
            // With the default of 120, a rectangle reads as 147.
            get => ImageType == ImageType.Rectangle ? _Height + 27 : _Height;
            set
            {
                if (this._Height != value)
                {
                    this._Height = value;
                    RaisePropertyChanged(nameof(Height));
                }

            }
        }

        public Thickness Margin
        {
            get => ImageType == ImageType.Rectangle ? new Thickness(0, 5, 50, 5) : new Thickness(5, 20, 5, 20);
        }

        public Thickness CountMargin
        {
            get => ImageType == ImageType.Rectangle ? new Thickness(80, 0, 0, 18) : new Thickness(0, 0, 0, 3);
        }

        public Visibility Visible
        {
            // A null Pic yields null, which is not equal to false, so the tile is collapsed; it is
            // visible only when PictureFile is false.
            get => Pic?.PictureFile == false ? Visibility.Visible : Visibility.Collapsed;
        }

        private Picture _Pic;
        public Picture Pic
        {
            get => _Pic;
            set
            {
                if (_Pic != value)
                {
                    _Pic = value;
                }
            }
        }

        /// <summary>
        /// A null Vixen gives an empty string, an invalid one gives File not found "name", and
        /// otherwise the bare file name is shown.
        /// </summary>
        public string FileName => Pic?.Vixen is null ? string.Empty : Path.GetFileName(Pic.Vixen.FilePath) is string fileName && Pic?.Vixen.Valid == false ? "File not found \"" + fileName + "\"" : Path.GetFileName(Pic.Vixen.FilePath);
        public string Count => Pic?.Vixen is null ? string.Empty : string.Format("{0} pics", Pic.Vixen.Count);
        /// <summary>
        /// Unlike the other properties, this one needs a non-null Pic; a null Vixen falls through
        /// to black.
        /// </summary>
        public Brush ForegroundColor => Pic.Vixen?.Valid == false ? Brushes.Red : Brushes.Black;
        public string ImageSource => Pic?.Vixen?.Valid == false ? @"/Quaneno.QFan.Wpf;component/View/PictureList/Resource/VixenError.png" : @"/Quaneno.QFan.Wpf;component/View/PictureList/Resource/vixen.png";

        private ICommand _MouseDoubleClickCommand;
        /// <summary>
        /// The command is created once on first access, and it can run only while the tile is
        /// visible.
        /// </summary>
        public ICommand MouseDoubleClickCommand => _MouseDoubleClickCommand ?? (_MouseDoubleClickCommand = new RelayCommand<MouseButtonEventArgs>(MouseDoubleClick, CanMouseDoubleClick));
        private bool CanMouseDoubleClick(MouseButtonEventArgs e)
            => this.Visible == Visibility.Visible;

        private void MouseDoubleClick(MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                ImportVixenViewModel vm = new ImportVixenViewModel()
                {
                    FileName = Pic.Vixen.FilePath,
                    RGB = Pic.Vixen.RGB
                };
                // Only a true dialog result continues; false or null leaves everything unchanged.
                if (ShowDialogService.ShowDialog<View.ImportVixen.ImportVixenWindow>(vm, true) == true)
                {
                    PercentageViewModel handle = new PercentageViewModel()
                    {
                        Work = PercentageViewModel.WorkType.Load,
                    };
                    View.Percentage.PercentageWindow dialog = new View.Percentage.PercentageWindow()
                    {
                        Owner = Application.Current.MainWindow,
                        DataContext = handle
                    };
                    // The work runs off the UI thread so that the modal ShowDialog below can keep
                    // showing progress; it returns when the finally block closes the window.
                    Thread thread = new Thread(() =>
                    {
                        try
                        {
                            // When the paths match ignoring case, only RGB is updated without
                            // re-reading the file, and no property notifications are raised.
                            if (string.Equals(vm.FileName, Pic.Vixen.FilePath, StringComparison.OrdinalIgnoreCase))
                            {
                                Pic.Vixen.RGB = vm.RGB;
                                return;
                            }
                            // The reader reports its progress into the 0–80 band of the shared
                            // percentage view model.
                            if (new VixenReader().Read(vm.FileName, Item, vm.RGB, out VixenResult csv, new PorgressInvoke() { Min = 0, Max = 80, Handle = handle }))
                            {
                                PorgressInvoke pp = new PorgressInvoke() { Min = 91, Max = 100, Handle = handle };
                                // Assigning Vixen and raising notifications is marshalled to the
                                // dispatcher because bindings read these properties on the UI
                                // thread.
                                Application.Current.Dispatcher.Invoke(new System.Action(() =>
                                {
                                    Pic.Vixen = csv;
                                    RaisePropertyChanged(nameof(Count));
                                    RaisePropertyChanged(nameof(FileName));
                                    RaisePropertyChanged(nameof(ForegroundColor));
                                    RaisePropertyChanged(nameof(ImageSource));
                                }));
                                // The second reporter covers the 91–100 band and finishes the bar
                                // once the result is applied.
                                pp.ProgressChange(100);
                            }
                            else
                            {
                                // A false return from Read shows a predefined message instead of
                                // changing Pic.
                                MessageService.Show(41);
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageService.ShowDialog(ex.Message, MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                        finally
                        {
                            // Close must run on the dispatcher, since the window belongs to the UI
                            // thread; this unblocks ShowDialog.
                            Application.Current.Dispatcher.Invoke(new System.Action(() => dialog.Close()));
                        }
                    });
                    // The thread is started before ShowDialog because that call blocks until the
                    // window closes.
                    thread.Start();
                    dialog.ShowDialog();
                }
            }
        }
    }
}
