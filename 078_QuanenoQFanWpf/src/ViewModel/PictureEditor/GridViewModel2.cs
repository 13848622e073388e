/*
 * Renders a Picture as a grid of cells and turns mouse input into the base class's tools. The
 * shared RectangleUtil holds CellSize, LedCount and Resolution, from which DisplayWidth and
 * DisplayHeight follow. A service change copies the counts and redraws. A mouse press picks the
 * place under the pointer and applies the current tool. Moving the mouse with a button held
 * extends a pen stroke, but only into places not yet painted.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using GalaSoft.MvvmLight.Command;
using Quaneno.QFan.Wpf.Core;
using Quaneno.QFan.Wpf.Service;
using Quaneno.QFan.Wpf.Util;
using Quaneno.QFan.Wpf.ViewModel.ImportImage;

namespace Quaneno.QFan.Wpf.ViewModel.PictureEditor
{
    /// <summary>
    /// The rectangular editor: one cell a place, columns left to right, the first LED at the
    /// bottom.
    /// </summary>
    public class GridViewModel2 : ImageEditorBase
    {
        private PictureService _PicService;
        private ICommand _MouseDownCommand;
        private ICommand _MouseMoveCommand;

        internal RectangleUtil Utility { get; } = new RectangleUtil();

        public Size CellSize
        {
            get => Utility.CellSize;
            set => Utility.CellSize = value;
        }

        public override int LedCount
        {
            get => Utility.LedCount;
            set => Utility.LedCount = value;
        }

        public override int Resolution
        {
            get => Utility.Resolution;
            set => Utility.Resolution = value;
        }

        /// <summary>
        /// With 12 by 12 cells, Resolution 60 and LedCount 24, the grid measures 12 × 60 = 720 by
        /// 12 × 24 = 288.
        /// </summary>
        public double DisplayWidth => CellSize.Width * Resolution;

        public double DisplayHeight => CellSize.Height * LedCount;

        public PictureService PicService
        {
            get => _PicService;
            set
            {
                if (_PicService != null)
                {
                    _PicService.Changed -= OnServiceChanged;
                }
                _PicService = value;
                if (_PicService != null)
                {
                    _PicService.Changed += OnServiceChanged;
                    OnServiceChanged(true);
                }
            }
        }

        public override PictureBase Pic
        {
            get => base.Pic;
            set
            {
                if (base.Pic is Picture old)
                {
                    old.OnDataChanged -= OnDataChanged;
                }
                base.Pic = value;
                if (value is Picture picture)
                {
                    picture.OnDataChanged += OnDataChanged;
                }
            }
        }

        private void OnDataChanged(Picture picture)
        {
            Draw();
        }

        private void OnServiceChanged(bool changed)
        {
            LedCount = PicService.LedCount;
            Resolution = PicService.Resolution;
            // DisplayWidth and DisplayHeight have no setters, so their change is raised by hand
            // once the counts have moved.
            RaisePropertyChanged(nameof(DisplayWidth));
            RaisePropertyChanged(nameof(DisplayHeight));
            Draw();
        }

        public override void Draw()
        {
            DrawingVisual dv = new DrawingVisual();
            using (DrawingContext context = dv.RenderOpen())
            {
                // Black is painted over the whole grid first, so unlit places show black.
                context.DrawRectangle(Brushes.Black, new Pen(Brushes.Transparent, 0), new Rect(new Size(DisplayWidth, DisplayHeight)));
                // Lit points are drawn only when Pic.PictureFile is true; otherwise only the black
                // background shows.
                if (Pic?.PictureFile == true)
                {
                    foreach (var c in Pic.LightPoints)
                    {
                        // Points outside the current counts, for example after LedCount shrinks,
                        // are skipped.
                        if (Utility.ValidCoordinate(c))
                        {
                            // GetRect takes the LED first and the Resolution second.
                            context.DrawRectangle(new SolidColorBrush(c.Color), new Pen(Brushes.LightGray, 1), Utility.GetRect(c.LED, c.Resolution));
                        }
                    }
                }
            }
            DrawingVisual = dv;
        }

        private CoordinateBase GetCoordinate(Point p)
        {
            var coordinate = Utility.GetCoordinate(p.X, p.Y);
            // Returns null for a point off the grid, and callers treat null as nothing to do.
            return Utility.ValidCoordinate(coordinate) ? coordinate : null;
        }

        public ICommand MouseDownCommand => _MouseDownCommand ?? (_MouseDownCommand = new RelayCommand<MouseButtonEventArgs>(MouseDown));

        private void MouseDown(MouseButtonEventArgs e)
        {
            if (Pic == null) return;
            // When both buttons are pressed, the left one wins.
            bool onLeft = e.LeftButton == MouseButtonState.Pressed;
            if (!onLeft && e.RightButton != MouseButtonState.Pressed) return;
            // The position is taken relative to the event's source element. CurrentLED is assigned
            // even when the result is null, which clears it and raises CurrentLedChanged.
            CurrentLED = GetCoordinate(e.GetPosition(e.Source as IInputElement));
            if (CurrentLED == null) return;
            if (Painting == PaintingMode.Pen)
            {
                PencilMode(onLeft);
                Draw();
            }
            // The pipette reacts only to the left button, and it needs no redraw because the
            // picture is unchanged.
            if (Painting == PaintingMode.Pipette && onLeft)
            {
                PipetteMode();
            }
            if (Painting == PaintingMode.PaintBucket)
            {
                PaintBucketMode(onLeft);
                Draw();
            }
        }

        public ICommand MouseMoveCommand => _MouseMoveCommand ?? (_MouseMoveCommand = new RelayCommand<MouseEventArgs>(MouseMove));

        private void MouseMove(MouseEventArgs e)
        {
            // Only the pen paints while dragging; the other tools act on the press alone.
            if (Pic == null || Painting != PaintingMode.Pen) return;
            if (e.LeftButton != MouseButtonState.Pressed && e.RightButton != MouseButtonState.Pressed) return;
            var current = GetCoordinate(e.GetPosition(e.Source as IInputElement));
            // Skipping the place already painted keeps a stroke from painting the same cell again
            // on every move event. Moving off the grid leaves CurrentLED unchanged.
            if (current != null && !EqualCurrentLED(current))
            {
                CurrentLED = current;
                // The left button again takes precedence when both are held.
                PencilMode(e.LeftButton == MouseButtonState.Pressed);
                Draw();
            }
        }
    }
}
