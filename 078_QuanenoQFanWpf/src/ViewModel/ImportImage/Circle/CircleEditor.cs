/*
 * Edits an image shown on a circular LED display. Each LED is a ring of width LedWidth, starting
 * at InRadius and separated by Spacing, and each ring is cut into Resolution angular cells
 * starting at StartAngle. The geometry values live in a StreamGeometryUtil that the properties
 * read and write. Draw renders one filled cell per LED and column from Pic into a fresh
 * DrawingVisual. The mouse commands map a point to an LED and column through GetCoordinate, apply
 * the current painting mode and redraw.
 */
using GalaSoft.MvvmLight.Command;
using Quaneno.QFan.Wpf.Core;
using Quaneno.QFan.Wpf.Util;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Quaneno.QFan.Wpf.ViewModel.ImportImage.Circle
{
    public class CircleEditor : ImageEditorBase
    {
        public override int LedCount
        {
            get
            {
                return Utility.LedCount;
            }
            set
            {
                if (Utility.LedCount != value)
                {
                    Utility.LedCount = value;
                    // Changing the ring count or sizes changes OutRadius and so DisplayWidth,
                    // which is why it is notified. Resolution, StartAngle and Center raise nothing
                    // here.
                    RaisePropertyChanged(nameof(DisplayWidth));
                }
            }
        }

        public override int Resolution
        {
            get
            {
                return Utility.Resolution;
            }
            set
            {
                Utility.Resolution = value;
            }
        }

        public double InRadius
        {
            get
            {
                return Utility.InRadius;
            }
            set
            {
                if (Utility.InRadius != value)
                {
                    Utility.InRadius = value;
                    RaisePropertyChanged(nameof(DisplayWidth));
                }
            }
        }

        public double Spacing
        {
            get
            {
                return Utility.Spacing;
            }
            set
            {
                if (Utility.Spacing != value)
                {
                    Utility.Spacing = value;
                    RaisePropertyChanged(nameof(DisplayWidth));
                }
            }
        }

        public double LedWidth
        {
            get
            {
                return Utility.LedWidth;
            }
            set
            {
                if (Utility.LedWidth != value)
                {
                    Utility.LedWidth = value;
                    RaisePropertyChanged(nameof(DisplayWidth));
                }
            }
        }

        public double StartAngle
        {
            get
            {
                return Utility.StartAngle;
            }
            set
            {
                Utility.StartAngle = value;
            }
        }

        public double OutRadius
        {
            get
            {
                // This is the outer edge of the last ring. With InRadius 20, three LEDs of width
                // 10 and spacing 2, it is 20 + 30 + 4 = 54.
                return InRadius + LedCount * LedWidth + (LedCount - 1) * Spacing;
            }
        }

        public double AngleRadius
        {
            get
            {
                // The angle marker sits 5 units outside the rings.
                return OutRadius + 5;
            }
        }

        public double DisplayWidth
        {
            get
            {
                // Continuing the example, an AngleRadius of 59 gives (59 + 10 + 10) * 2 = 158,
                // leaving room for the marker and a margin on both sides.
                return (AngleRadius + LedWidth + 10) * 2;
            }
        }

        public Point Center
        {
            get
            {
                return Utility.Center;
            }
            set
            {
                Utility.Center = value;
            }
        }

        public Rect MouseWorkRect { get; set; } = new Rect(new Size(30, 30));

        internal StreamGeometryUtil Utility { get; } = new StreamGeometryUtil();

        /// <summary>
        /// Draws a red triangle pointing at the start angle. Its tip is at AngleRadius on
        /// StartAngle, and its base spans two degrees either side at AngleRadius plus LedWidth.
        /// Because WPF's y axis points down, angles increase clockwise on screen.
        /// </summary>
        protected virtual void DrawAngleBar(DrawingContext context)
        {
            double x = AngleRadius * Math.Cos(StartAngle * Math.PI / 180.0);
            double y = AngleRadius * Math.Sin(StartAngle * Math.PI / 180.0);

            Point p1 = new Point(Center.X + x, Center.Y + y);
            double radius = AngleRadius + LedWidth;

            x = radius * Math.Cos((StartAngle + 2) * Math.PI / 180.0);
            y = radius * Math.Sin((StartAngle + 2) * Math.PI / 180.0);
            Point p2 = new Point(Center.X + x, Center.Y + y);

            x = radius * Math.Cos((StartAngle - 2) * Math.PI / 180.0);
            y = radius * Math.Sin((StartAngle - 2) * Math.PI / 180.0);
            Point p3 = new Point(Center.X + x, Center.Y + y);

            context.DrawGeometry(Brushes.Red, new Pen(Brushes.Red, 1), Utility.GetStreamGeometry(new Point[] { p1, p2, p3 }));
        }

        public override void Draw()
        {
            DrawingVisual dv = new DrawingVisual();
            DrawingContext context = dv.RenderOpen();

            // With no LEDs or no loaded picture file the new visual stays empty, which replaces
            // the previous drawing.
            if (LedCount > 0)
            {
                if (Pic?.PictureFile == true)
                {
                    // An invisible rectangle over MouseWorkRect is drawn first, so that area
                    // becomes part of the visual's content.
                    context.DrawRectangle(Brushes.Transparent, new Pen(Brushes.Transparent, 0), MouseWorkRect);
                    DrawAngleBar(context);

                    for (int j = 0; j < LedCount; j++)
                    {
                        for (int i = 0; i < Resolution; i++)
                        {
                            // Pic is indexed by column first, then by LED row.
                            Color color = Pic[i, j];

                            // Transparent pixels are drawn black.
                            if (color == Colors.Transparent)
                            {
                                color = Colors.Black;
                            }

                            // OutRadius is handed to the geometry helper before each cell is
                            // built, so the cells follow the current ring sizes.
                            Utility.OutRadius = OutRadius;
                            context.DrawGeometry(new SolidColorBrush(color), new Pen(Brushes.LightGray, 1), Utility.GetStreamGeometry(j, i));
                        }
                    }
                }
            }

            // WPF commits the drawing content only when the context is closed, so Close must come
            // before the visual is published.
            context.Close();

            DrawingVisual = dv;
        }

        #region IMouseMoveHandler
        public CoordinateBase GetCoordinate(Point p)
        {
            // Distance from Center decides the LED ring. Points beyond the last ring get no
            // coordinate.
            double r = Math.Sqrt(Math.Pow(p.X - Center.X, 2) + Math.Pow(p.Y - Center.Y, 2));

            if (r > OutRadius)
            {
                return null;
            }

            double _PreAngle = 360.0 / Resolution;

            // The remainder within one LED-plus-gap period tells whether the point is on a ring or
            // in the spacing. With InRadius 20, LedWidth 10 and Spacing 2, r = 33 leaves 1 and
            // falls on ring 1. r = 31 leaves 11, which is in the gap, and yields null.
            bool inBand = (r - InRadius) % (LedWidth + Spacing) <= (LedWidth);

            int row = (int)Math.Floor((r - InRadius) / (LedWidth + Spacing));
            // A point inside InRadius gives a negative row and is rejected, as is any row past the
            // last LED.
            if (row >= LedCount || row < 0 || !inBand)
            {
                return null;
            }

            // The angle is measured from StartAngle and wrapped into the range 0 to 360. With
            // Resolution 36 each column covers 10 degrees, so 95 degrees lands in column 9.
            double angle = MouseAngle(p.X, p.Y) - StartAngle;
            angle = angle < 0 ? 360 + angle : angle;
            int col = (int)((angle) / _PreAngle);
            return new Coordinate { Resolution = col, LED = row };
        }

        /// <summary>
        /// Returns the angle of a point around Center in degrees: 0 along +x, growing clockwise on
        /// screen. Acos only gives 0 to 180, so points above the center are reflected to 360 minus
        /// that value. The center itself returns StartAngle, so GetCoordinate sees a relative angle
        /// of 0.
        /// </summary>
        public double MouseAngle(double x, double y)
        {
            if (x == Center.X)
            {
                if (y == Center.Y)
                {
                    return StartAngle;
                }
            }

            double a = Math.Sqrt(Math.Pow(x - Center.X, 2) + Math.Pow(y - Center.Y, 2));
            double angle = Math.Acos((x - Center.X) / a) * 180 / Math.PI;
            if (y < Center.Y)
            {
                return 360 - angle;
            }

            return angle;
        }
        #endregion

        #region PropertyChanged MouseDown, MouseMove
        private ICommand _MouseDownCommand;
        public ICommand MouseDownCommand
        {
            get
            {
                // The command is created on first access and reused afterwards.
                return _MouseDownCommand ?? (_MouseDownCommand = new RelayCommand<MouseButtonEventArgs>(MouseDown));
            }
        }

        protected virtual void MouseDown(MouseButtonEventArgs e)
        {
            if (Pic == null)
            {
                return;
            }

            if (e.LeftButton == MouseButtonState.Pressed || e.RightButton == MouseButtonState.Pressed)
            {
                Point position = e.GetPosition(e.Source as IInputElement);
                // CurrentLED is overwritten even when the point hits no cell, in which case it
                // becomes null.
                CurrentLED = GetCoordinate(position);
                if (CurrentLED != null)
                {
                    // The right button passes false to the pen and bucket modes. The pipette
                    // responds only to the left button and is not followed by a redraw.
                    bool onLeft = e.LeftButton == MouseButtonState.Pressed;
                    if (Painting == PaintingMode.Pen)
                    {
                        PencilMode(onLeft);
                        Draw();
                    }
                    if ((Painting == PaintingMode.Pipette) && onLeft)
                    {
                        PipetteMode();
                    }
                    if (Painting == PaintingMode.PaintBucket)
                    {
                        PaintBucketMode(onLeft);
                        Draw();
                    }
                }
            }
        }

        private ICommand _MouseMoveCommand;
        public ICommand MouseMoveCommand
        {
            get
            {
                return _MouseMoveCommand ?? (_MouseMoveCommand = new RelayCommand<MouseEventArgs>(MouseMove));
            }
        }

        protected virtual void MouseMove(MouseEventArgs e)
        {
            if (Pic == null)
            {
                return;
            }

            // While dragging, only pen mode paints, with either button held.
            if (e.LeftButton == MouseButtonState.Pressed || e.RightButton == MouseButtonState.Pressed)
            {
                if (Painting == PaintingMode.Pen)
                {
                    Point position = e.GetPosition(e.Source as IInputElement);
                    CoordinateBase currentBlock = GetCoordinate(position);
                    // A cell is painted only when the pointer crosses into a cell other than
                    // CurrentLED, so moving within one cell paints it once.
                    if (currentBlock != null && !EqualCurrentLED(currentBlock))
                    {
                        CurrentLED = currentBlock;
                        PencilMode(e.LeftButton == MouseButtonState.Pressed);
                        Draw();
                    }
                }
            }
        }
        #endregion
    }
}
