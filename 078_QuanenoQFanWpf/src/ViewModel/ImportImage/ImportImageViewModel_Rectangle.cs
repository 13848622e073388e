/*
 * Loads an image file, decodes it once to 240 by 240 pixels into an NYBitmap that all four
 * converters share, and turns it into a Picture for the grid editor according to ColorMode. Each
 * converter samples the image inside the rectangles of RectangleDict, one rectangle per place of
 * the item. Changing Threshold or ColorMode runs the conversion again, and nothing is converted
 * until a file has been opened. OK is enabled once the editor's picture holds data, and it closes
 * the window with DialogResult true.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Microsoft.Win32;
using Quaneno.QFan.Wpf.Core;
using Quaneno.QFan.Wpf.Model;
using Quaneno.QFan.Wpf.Service;
using Quaneno.QFan.Wpf.Util;
using Quaneno.QFan.Wpf.ViewModel.PictureEditor;

namespace Quaneno.QFan.Wpf.ViewModel.ImportImage
{
    /// <summary>
    /// The image import of a rectangular picture: the image is laid over the grid of places
    /// (columns across, LEDs up) and reduced in colour; the result is shown in a grid editor.
    /// </summary>
    internal class ImportImageViewModel_Rectangle : ViewModelBase
    {
        private string _FileName = string.Empty;
        private BitmapImage _ImportImage;
        /// <summary>
        /// The mono converter receives this value only through the Threshold setter, so until the
        /// first change it keeps whatever threshold it had of its own.
        /// </summary>
        private int _Threshold = 131;
        private ColorMode _ColorMode = ColorMode.Full;
        private Dictionary<CoordinateBase, Rect> _RectangleDict;
        private ICommand _OpenFileCommand;
        private ICommand _OKCommand;

        public ColorImageConveter8 Conveter8 { get; } = new ColorImageConveter8();
        public ColorImageConveter27 Conveter27 { get; } = new ColorImageConveter27();
        public MonoImageConveter ConveterMono { get; } = new MonoImageConveter();
        public FullImageConveter ConveterFull { get; } = new FullImageConveter();

        /// <summary>
        /// The editor starts on an empty Picture of the item with 12 by 12 pixel cells. The mono
        /// converter takes the picture service's colour once, at construction, and does not follow
        /// later changes of it.
        /// </summary>
        public ImportImageViewModel_Rectangle(DataItem item)
        {
            Item = item;
            Editor = new GridViewModel2 { CellSize = new Size(12, 12), PicService = item.PicService };
            Editor.Pic = new Picture(item);
            ConveterMono.CurrentColor = item.PicService.CurrentColor;
        }

        private DataItem Item { get; }

        public GridViewModel2 Editor { get; }

        /// <summary>
        /// Serves as both width and height of the decode, so the grid is stretched over a square.
        /// For example, Resolution 60 and LedCount 24 give rectangles 240 / 60 = 4 px wide and 240
        /// / 24 = 10 px high. RectangleDict is built on first use and cached, so counts that change
        /// afterwards are not picked up.
        /// </summary>
        public int DecodePixelWidth => 240;

        /// <summary>
        /// The grid laid over the decoded image: the places fill its width and height.
        /// </summary>
        private Dictionary<CoordinateBase, Rect> RectangleDict => _RectangleDict ?? (_RectangleDict = new RectangleUtil
        {
            Resolution = Item.PicService.Resolution,
            LedCount = Item.PicService.LedCount,
            CellSize = new Size((double)DecodePixelWidth / Item.PicService.Resolution, (double)DecodePixelWidth / Item.PicService.LedCount)
        }.GetRectangleDictionary());

        public string FileName
        {
            get => _FileName;
            set
            {
                if (_FileName != value)
                {
                    _FileName = value;
                    RaisePropertyChanged(nameof(FileName));
                }
            }
        }

        public BitmapImage ImportImage
        {
            get => _ImportImage;
            set
            {
                if (_ImportImage != value)
                {
                    _ImportImage = value;
                    RaisePropertyChanged(nameof(ImportImage));
                }
            }
        }

        public int Threshold
        {
            get => _Threshold;
            set
            {
                if (_Threshold != value)
                {
                    _Threshold = value;
                    RaisePropertyChanged(nameof(Threshold));
                    // The converter is updated before Convert runs, so the new threshold already
                    // applies to this conversion.
                    ConveterMono.Threshold = value;
                    Convert();
                }
            }
        }

        public ColorMode ColorMode
        {
            get => _ColorMode;
            set
            {
                if (_ColorMode != value)
                {
                    _ColorMode = value;
                    RaisePropertyChanged(nameof(ColorMode));
                    // The editor gets the same mode, so its painting works under the reduction
                    // just chosen.
                    Editor.Mode = value;
                    Convert();
                }
            }
        }

        private void Convert()
        {
            // Returns without converting until a file has been opened; the editor keeps its
            // current picture.
            if (ImportImage == null) return;
            switch (ColorMode)
            {
                case ColorMode.Mono: Editor.Pic = ConveterMono.Convert(RectangleDict, Item); break;
                case ColorMode.Color8: Editor.Pic = Conveter8.Convert(RectangleDict, Item); break;
                case ColorMode.Color27: Editor.Pic = Conveter27.Convert(RectangleDict, Item); break;
                // Full, and any mode not listed above, uses the full-colour converter.
                default: Editor.Pic = ConveterFull.Convert(RectangleDict, Item); break;
            }
        }

        public ICommand OpenFileCommand => _OpenFileCommand ?? (_OpenFileCommand = new RelayCommand(OpenFile));

        private void OpenFile()
        {
            // Only one file can be chosen, of the listed image types.
            OpenFileDialog dialog = new OpenFileDialog() { Filter = "Image File | *.bmp;*.ico;*.jpg;*.png", Multiselect = false };
            if (dialog.ShowDialog() == true)
            {
                FileName = Path.GetFileName(dialog.FileName);
                Uri uri = new Uri(dialog.FileName);
                // ImportImage is the image as shown in the view, while the converters work on the
                // separate 240 by 240 decode made on the next line.
                ImportImage = new BitmapImage(uri);
                var source = new NYBitmap(uri, DecodePixelWidth, DecodePixelWidth, DecodePixelWidth, DecodePixelWidth);
                ConveterMono.Source = source;
                Conveter8.Source = source;
                Conveter27.Source = source;
                ConveterFull.Source = source;
                // Runs only after all four sources have been set, so whichever converter ColorMode
                // picks already has the new image.
                Convert();
            }
        }

        /// <summary>
        /// The parameter is the dialog window. The command is disabled while the editor has no
        /// picture, because the null comparison is false, and also while the picture has no data.
        /// </summary>
        public ICommand OKCommand => _OKCommand ?? (_OKCommand = new RelayCommand<Window>(w => w.DialogResult = true, w => Editor.Pic?.Data.Count > 0));
    }
}
