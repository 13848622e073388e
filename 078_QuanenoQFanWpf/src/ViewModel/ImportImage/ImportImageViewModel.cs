/*
 * Drives the image-import dialog. Opening a file loads the image, resets size and offset, and
 * builds one NYBitmap that is shared by all four converters. After that, any change to mode,
 * threshold, color, offset or size redraws the active converter's preview and resamples it into
 * the editor's Picture through the cached LED geometry. The IsOpenFile flag stops property setters
 * from redrawing while OpenFile resets several properties, so only one rebuild happens at its end.
 */
using GalaSoft.MvvmLight;
using Quaneno.QFan.Wpf.Command;
using Quaneno.QFan.Wpf.Core;
using Quaneno.QFan.Wpf.Model;
using Quaneno.QFan.Wpf.Service;
using Quaneno.QFan.Wpf.Util;
using Quaneno.QFan.Wpf.ViewModel.ImportImage.Circle;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GalaSoft.MvvmLight.Command;
using Microsoft.Win32;

namespace Quaneno.QFan.Wpf.ViewModel.ImportImage
{
    internal class ImportImageViewModel : ViewModelBase
    {
        private string _FileName = string.Empty;

        private Dictionary<CoordinateBase, StreamGeometry> _GeometryDict;

        private int _Threshold = 131;

        private BitmapImage _ImportImage;

        private ImageSource _ConvertImage;

        /// <summary>
        /// The four converters are held at once, and offset changes go to all of them, so switching
        /// mode shows the same placement without reloading.
        /// </summary>
        public ColorImageConveter8 Conveter8 { get; } = new ColorImageConveter8();

        public ColorImageConveter27 Conveter27 { get; } = new ColorImageConveter27();

        public MonoImageConveter ConveterMono { get; } = new MonoImageConveter();

       public FullImageConveter ConveterFull { get; } = new FullImageConveter();

        private ColorMode _ColorMode = ColorMode.Full;

        /// <summary>
        /// Copies the item's picture-service layout into a CircleEditor centered on its display. It
        /// also gives the mono converter the service's current color, so the first mask uses it.
        /// </summary>
        public ImportImageViewModel(DataItem item)
        {
            Item = item;
            Editor = new CircleEditor
            {
                LedCount = Service.LedCount,
                Resolution = Service.Resolution,
                InRadius = Service.Inside,
                Spacing = Service.LED_Gap,
                LedWidth = Service.LED_Width,
                StartAngle = Service.Angle,
                CurrentColor = Service.CurrentColor
            };
            Editor.Center = new Point(Editor.DisplayWidth / 2, Editor.DisplayWidth / 2);
            Editor.Pic = new Picture(item);
            _CurrentColor = item.PicService.CurrentColor;
            ConveterMono.CurrentColor = _CurrentColor;
        }



        private DataItem Item { get; }

        private PictureService Service => Item?.PicService;

        /// <summary>
        /// Built once on first use and cached, from a 240-pixel square: outer radius 120, inner
        /// radius 2 and no spacing. Each LED ring is (120 - 2) / LedCount wide; for example, 59
        /// LEDs give a width of 2. Service changes after the first access are not picked up.
        /// </summary>
        public Dictionary<CoordinateBase, StreamGeometry> GeometryDict
            => _GeometryDict ?? (_GeometryDict = new StreamGeometryUtil
            {
                Resolution = Service.Resolution,
                LedCount = Service.LedCount,
                StartAngle = Service.Angle,
                OutRadius = DecodePixelWidth / 2,
                InRadius = 2,
                Spacing = 0,
                LedWidth = ((double)(DecodePixelWidth / 2) - 2) / Service.LedCount,
                Center = new Point(DecodePixelWidth / 2, DecodePixelWidth / 2)
            }.GetGeometryDictionary());

        public string FileName
        {
            get { return _FileName; }
            set
            {
                if (_FileName != value)
                {
                    _FileName = value;
                    RaisePropertyChanged("FileName");
                }
            }
        }

        public BitmapImage ImportImage
        {
            get { return _ImportImage; }
            set
            {
                if (_ImportImage != value)
                {
                    _ImportImage = value;
                    RaisePropertyChanged("ImportImage");
                }
            }
        }

        public ImageSource ConvertImage
        {
            get { return _ConvertImage; }
            set
            {
                if (_ConvertImage != value)
                {
                    _ConvertImage = value;
                    RaisePropertyChanged("ConvertImage");
                }
            }
        }

        public CircleEditor Editor { get; }

        public bool ThresholdEnabled => ColorMode == ColorMode.Mono;

        public int Threshold
        {
            get { return _Threshold; }
            set
            {
                if (_Threshold != value)
                {
                    _Threshold = value;
                    RaisePropertyChanged("Threshold");
                    // Outside a file load, the mono converter is updated and the preview redrawn.
                    // During OpenFile, CreateNYBitmap does that once instead.
                    ConveterMono.Threshold = value;
                    if (!IsOpenFile)
                    {
                        ChangeMode(ColorMode);
                    }
                }
            }
        }


        public bool ColorModeEnabled => ImportImage != null;


        /// <summary>
        /// The preview is regenerated only once an image exists, but the editor always switches to
        /// the new mode.
        /// </summary>
        public ColorMode ColorMode
        {
            get { return _ColorMode; }
            set
            {
                if (_ColorMode != value)
                {
                    _ColorMode = value;
                    RaisePropertyChanged("ColorMode");
                    RaisePropertyChanged("ThresholdEnabled");
                    if (ImportImage != null)
                    {
                        ChangeMode(value);
                    }
                    Editor.Mode = value;
                }
            }
        }

        /// <summary>
        /// Reading Bitmap triggers Draw, which refills the converter's Pixels grid, so Convert must
        /// come after it. In Mono mode, Threshold is assigned its own current value, and the
        /// setter's equality check stops the assignment from recursing.
        /// </summary>
        private void ChangeMode(ColorMode mode)
        {
            if (mode == ColorMode.Mono)
            {
                ConvertImage = ConveterMono.Bitmap;
                Threshold = ConveterMono.Threshold;
            }
            else if (mode == ColorMode.Color8)
            {
                ConvertImage = Conveter8.Bitmap;
            }
            else if (mode == ColorMode.Color27)
            {
                ConvertImage = Conveter27.Bitmap;
            }
            else
            {
                ConvertImage = ConveterFull.Bitmap;
            }
            Convert();
        }

        /// <summary>
        /// Resamples the active converter into a new Picture for the editor; exactly one branch
        /// matches each known mode.
        /// </summary>
        private void Convert()
        {
            if (ColorMode == ColorMode.Mono)
            {
                Editor.Pic = ConveterMono.Convert(GeometryDict, Item);
            }
            if (ColorMode == ColorMode.Color8)
            {
                Editor.Pic = Conveter8.Convert(GeometryDict, Item);
            }
            if (ColorMode == ColorMode.Color27)
            {
                Editor.Pic = Conveter27.Convert(GeometryDict, Item);
            }
            if (ColorMode == ColorMode.Full)
            {
                Editor.Pic = ConveterFull.Convert(GeometryDict, Item);
            }
        }

        private int _Width;

        /// <summary>
        /// A size change re-decodes the image from the stored Source URI. This needs a file to have
        /// been opened, because only CreateNYBitmap sets Source.
        /// </summary>
        public int Width
        {
            get { return _Width; }
            set
            {
                if (_Width != value)
                {
                    _Width = value;
                    RaisePropertyChanged("Width");
                    if (!IsOpenFile)
                    {
                        CreateNYBitmap(Source.Uri);
                    }
                }
            }
        }

        private int _Height;

        public int Height
        {
            get { return _Height; }
            set
            {
                if (_Height != value)
                {
                    _Height = value;
                    RaisePropertyChanged("Height");
                    if (!IsOpenFile)
                    {
                        CreateNYBitmap(Source.Uri);
                    }
                }
            }
        }

        private int _Horizontal;

        /// <summary>
        /// Offsets are passed to every converter; only the active one is redrawn, and the others
        /// redraw lazily when their Bitmap is next read.
        /// </summary>
        public int Horizontal
        {
            get { return _Horizontal; }
            set
            {
                if (_Horizontal != value)
                {
                    _Horizontal = value;
                    RaisePropertyChanged("Horizontal");
                    ConveterMono.Horizontal = value;
                    Conveter8.Horizontal = value;
                    Conveter27.Horizontal = value;
                    ConveterFull.Horizontal = value;
                    if (!IsOpenFile)
                    {
                        ChangeMode(ColorMode);
                    }
                }
            }
        }

        private int _Vertical;

        public int Vertical
        {
            get { return _Vertical; }
            set
            {
                if (_Vertical != value)
                {
                    _Vertical = value;
                    RaisePropertyChanged("Vertical");
                    ConveterMono.Vertical = value;
                    Conveter8.Vertical = value;
                    Conveter27.Vertical = value;
                    ConveterFull.Vertical = value;
                    if (!IsOpenFile)
                    {
                        ChangeMode(ColorMode);
                    }
                }
            }
        }

        private Color _CurrentColor;

        /// <summary>
        /// Also notifies CurrentBrush, because that brush is derived from this value.
        /// </summary>
        public Color CurrentColor
        {
            get { return _CurrentColor; }
            set
            {
                if (_CurrentColor != value)
                {
                    _CurrentColor = value;
                    RaisePropertyChanged("CurrentColor");
                    RaisePropertyChanged("CurrentBrush");
                    ConveterMono.CurrentColor = value;
                    ChangeMode(ColorMode);
                }
            }
        }

        /// <summary>
        /// A new brush is created on every read.
        /// </summary>
        public Brush CurrentBrush => new SolidColorBrush(CurrentColor);

        /// <summary>
        /// Side length of the square preview and sampling area in pixels; it also sizes the LED
        /// geometry.
        /// </summary>
        public int DecodePixelWidth => 240;

        private NYBitmap Source { get; set; }

        /// <summary>
        /// One decode is shared by all converters. Assigning it marks each converter as changed, so
        /// ChangeMode redraws the active one.
        /// </summary>
        private void CreateNYBitmap(System.Uri uri)
        {
            Source = new NYBitmap(uri, Width, Height, DecodePixelWidth, DecodePixelWidth);
            ConveterMono.Source = Source;
            Conveter8.Source = Source;
            Conveter27.Source = Source;
            ConveterFull.Source = Source;
            ChangeMode(ColorMode);
        }


        private bool IsOpenFile { get; set; }

        ICommand _OpenFileCommand;

        public ICommand OpenFileCommand => _OpenFileCommand ?? (_OpenFileCommand = new RelayCommand(OpenFile));

        private void OpenFile()
        {
            // The filter allows one image file in the listed formats.
            OpenFileDialog dialog = new OpenFileDialog() { Filter = "Image File | *.bmp;*.ico;*.jpg;*.png", Multiselect = false };
            var dlgResult = dialog.ShowDialog();
            if (dlgResult == true)
            {
                // Width and Height are set to the full display size, so the image fills the
                // preview with no centering offset, and the offsets return to zero. Their setters
                // skip redrawing while IsOpenFile is true, so CreateNYBitmap builds the bitmap
                // only once.
                IsOpenFile = true;
                FileName = Path.GetFileName(dialog.FileName);
                Uri u = new Uri(dialog.FileName);
                ImportImage = new BitmapImage(u);
                Width = DecodePixelWidth;
                Height = DecodePixelWidth;
                Horizontal = 0;
                Vertical = 0;
                CreateNYBitmap(u);
                RaisePropertyChanged("ColorModeEnabled");
                RaisePropertyChanged("ThresholdEnabled");
                IsOpenFile = false;
            }
        }

        ICommand _ColorImageCommand;

        public ICommand ColorCommand => _ColorImageCommand ?? (_ColorImageCommand = new RelayCommand(LEDColor, CanLEDColor));

        private bool CanLEDColor() => ImportImage != null;

        /// <summary>
        /// Runs the LED color command seeded with the current color and applies its result through
        /// CurrentColor, which redraws the preview.
        /// </summary>
        private void LEDColor()
        {
            var executer = new LedColorCommand(Item) { Current = CurrentColor };
            executer.Execute(null);
            CurrentColor = executer.Current;
        }

        ICommand _OKCommand;

        public ICommand OKCommand => _OKCommand ?? (_OKCommand = new RelayCommand<Window>(OK, CanOK));

        private bool CanOK(Window w)
        {
            // A null Pic makes the comparison false, so OK stays disabled until a Picture with
            // data exists.
            return Editor.Pic?.Data.Count > 0;
        }

        private void OK(Window w)
        {
            // Setting DialogResult on a window shown as a dialog closes it and reports success to
            // the caller.
            w.DialogResult = true;
        }
    }
}
