/*
 * Turns text typed in a rich text box into lit LEDs on top of the current picture. DrawText
 * rasterises the text with System.Drawing into a bitmap of resolution × LED count pixels and
 * stores every lit pixel in TextData. Draw then builds a new Picture from the background copy
 * (unless IgnoreBackground is set) plus the text points rotated by the Resolution offset, and
 * hands it to Display. Font settings live in ApplicationSetting, so they are kept between uses.
 * Changes to font, size, style or LED offset rasterise the text again, while changes to colour,
 * offset or background only repaint.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Quaneno.QFan.Wpf.Command;
using Quaneno.QFan.Wpf.Core;
using Quaneno.QFan.Wpf.Model;
using Quaneno.QFan.Wpf.NYEnum;
using Quaneno.QFan.Wpf.Service;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace Quaneno.QFan.Wpf.ViewModel.ImportText
{
    class ImportTextViewModel : ViewModelBase
    {
        #region Binding.Background
        bool _IgnoreBackground;
        PictureBase Background { get; } = new PictureBase();
        List<Coordinate> TextData { get; } = new List<Coordinate>();
        public IList<System.Windows.Media.FontFamily> FontList { get; } = new List<System.Windows.Media.FontFamily>();
        public IList<int> FontSizeList { get; } = new List<int>();
        #endregion
        public ImportTextViewModel(DataItem item)
        {
            Item = item;
            // Takes a snapshot of the picture at construction. Draw clones each item, so drawing
            // text never alters this snapshot.
            Background.Data.AddRange(item.PicService.CurrentPicture.Data);
            Display = new SimplePictrureDisplay(Item.PicService, item.ImageType);
            using (System.Drawing.Text.InstalledFontCollection fonts = new System.Drawing.Text.InstalledFontCollection())
            {
                foreach (var font in fonts.Families)
                {
                    // Only installed families that offer a regular style are listed.
                    if (font.IsStyleAvailable(System.Drawing.FontStyle.Regular))
                    {
                        FontList.Add(new System.Windows.Media.FontFamily(font.Name));
                    }
                }
            }
            // Fills the size list with 8 to 60 inclusive, which is 53 sizes.
            for (int size = 8; size <= 60; size++)
            {
                FontSizeList.Add(size);
            }
            Draw();
        }
        DataItem Item { get; }
        public System.Windows.Media.FontFamily Font
        {
            get
            {
                // If the saved font is not among the installed ones, the getter falls back to the
                // first listed font and writes that back to the settings.
                if (!FontList.Contains(ApplicationSetting.TextFont))
                {
                    ApplicationSetting.TextFont = FontList.FirstOrDefault();
                }
                return ApplicationSetting.TextFont;
            }
            set
            {
                if (ApplicationSetting.TextFont != value)
                {
                    ApplicationSetting.TextFont = value;
                    RaisePropertyChanged("Font");
                    DrawText();
                }
            }
        }
        public int FontSize
        {
            get { return ApplicationSetting.FontSize; }
            set
            {
                if (ApplicationSetting.FontSize != value)
                {
                    ApplicationSetting.FontSize = value;
                    RaisePropertyChanged("FontSize");
                    DrawText();
                }
            }
        }
        public bool FontBold
        {
            get { return ApplicationSetting.FontBold; }
            set
            {
                if (ApplicationSetting.FontBold != value)
                {
                    ApplicationSetting.FontBold = value;
                    RaisePropertyChanged("FontBold");
                    DrawText();
                }
            }
        }
        public bool FontItalic
        {
            get { return ApplicationSetting.FontItalic; }
            set
            {
                if (ApplicationSetting.FontItalic != value)
                {
                    ApplicationSetting.FontItalic = value;
                    RaisePropertyChanged("FontItalic");
                    DrawText();
                }
            }
        }
        public bool IgnoreBackground
        {
            get { return _IgnoreBackground; }
            set
            {
                if (_IgnoreBackground != value)
                {
                    _IgnoreBackground = value;
                    RaisePropertyChanged("IgnoreBackground");
                    Draw();
                }
            }
        }
        public System.Windows.Media.Color FontColor
        {
            get
            {
                return ApplicationSetting.FontColor;
            }
            set
            {
                if (ApplicationSetting.FontColor != value)
                {
                    ApplicationSetting.FontColor = value;
                    // Foreground is a brush derived from this colour, so it is the one notified.
                    // Draw is enough here because it paints every text point with FontColor.
                    RaisePropertyChanged("Foreground");
                    Draw();
                }
            }
        }
        public System.Windows.Media.Brush Foreground { get { return new SolidColorBrush(FontColor); } }
        public SimplePictrureDisplay Display { get; }
        public void Draw()
        {
            Picture pic = new Picture(Item);
            if (!IgnoreBackground)
            {
                foreach (var c in Background.Data)
                {
                    // Clones are added so that the new picture does not share objects with
                    // Background.
                    pic.Data.Add(c.Clone());
                }
            }
            foreach (var c in TextData)
            {
                // Rotates text along the resolution axis with wrap-around. For example, with 100
                // steps, a point at 95 and an offset of 10 lands at 5.
                int res = (c.Resolution + Resolution) % Item.PicService.Resolution;
                // Text points overwrite any background colour at the same position.
                pic[res, c.LED] = FontColor;
            }
            Display.Pic = pic;
        }
        #region Binding.LED
        public int MaxLED { get { return Item.PicService.LedCount; } }
        int _LED;
        public int LED
        {
            get { return _LED; }
            set
            {
                if (_LED != value)
                {
                    _LED = value;
                    RaisePropertyChanged("LED");
                    DrawText();
                }
            }
        }
        #endregion
        #region Binding.Resolution
        public int MaxResolution { get { return Item.PicService.Resolution; } }
        int _Resolution;
        public int Resolution
        {
            get { return _Resolution; }
            set
            {
                if (_Resolution != value)
                {
                    _Resolution = value;
                    RaisePropertyChanged("Resolution");
                    Draw();
                }
            }
        }
        #endregion

        #region

        private System.Windows.Documents.TextRange TextRange { get; set; }
        #endregion
        #region Binding.Command

        #region Binding.Command.Color



        ICommand _ColorImageCommand;
        public ICommand ColorCommand { get { return _ColorImageCommand ?? (_ColorImageCommand = new RelayCommand(LEDColor)); } }
        private void LEDColor()
        {
            // LedColorCommand gets the current colour, and its Current value after Execute is
            // assigned back, which repaints only if it changed.
            LedColorCommand cc = new LedColorCommand(Item) { Current = this.FontColor };
            cc.Execute(null);
            FontColor = cc.Current;
        }
        #endregion
        ICommand _TextChangeCommand;
        public ICommand TextChangeCommand { get { return _TextChangeCommand ?? (_TextChangeCommand = new RelayCommand<TextChangedEventArgs>(TextChange)); } }
        private void TextChange(TextChangedEventArgs e)
        {
            var text = e.Source as RichTextBox;
            if (text != null)
            {
                // Covers the whole document, so every edit rasterises all of the text again.
                TextRange = new TextRange(text.Document.ContentStart, text.Document.ContentEnd);
                DrawText();
            }
        }
        private void DrawText()
        {
            TextData.Clear();
            // With no text, TextData stays empty and only the background is repainted.
            if (TextRange == null || TextRange.IsEmpty)
            {
                Draw();
                return;
            }
            
            var res = Item.PicService.Resolution;
            var led = Item.PicService.LedCount;
            Bitmap bitmap = new Bitmap(res, led);
            var g = Graphics.FromImage(bitmap);
            // Blue has no red component and the text is drawn in red, so any pixel with R above 0,
            // including anti-aliased edges, counts as lit.
            g.Clear(System.Drawing.Color.Blue);
            var style = System.Drawing.FontStyle.Regular;
            if (FontBold)
            {
                style |= System.Drawing.FontStyle.Bold;
            }
            if (FontItalic)
            {
                style |= System.Drawing.FontStyle.Italic;
            }
            // The size is given in pixels, so it maps directly onto LED rows.
            var font = new Font(Font.ToString(), FontSize, style, GraphicsUnit.Pixel);
            // Drawing at y = -LED shifts the text up by LED pixels and clips its top.
            g.DrawString(this.TextRange.Text, font, new SolidBrush(System.Drawing.Color.Red), 0, -LED);
            for (int l = 0; l < led; l++)
            {
                for (int r = 0; r < res; r++)
                {
                    // Bitmap rows are read bottom-up, so LED 0 is the bottom row of the bitmap.
                    if (bitmap.GetPixel(r, led - 1 - l).R > 0)
                    {
                        TextData.Add(new Coordinate() { Color = FontColor, LED = l, Resolution = r });
                    }
                }
            }
            g.Dispose();
            bitmap.Dispose();
            Draw();
        }
        ICommand _OKCommand;
        public ICommand OKCommand { get { return _OKCommand ?? (_OKCommand = new RelayCommand<Window>(OK)); } }
        private void OK(Window w)
        {
            w.DialogResult = true;
        }
        #endregion



    }
}
