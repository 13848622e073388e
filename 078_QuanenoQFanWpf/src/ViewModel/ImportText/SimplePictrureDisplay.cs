/*
 * Renders a Picture into a DrawingVisual, as a ring or a grid depending on ImageType. Changing
 * either the type or the picture redraws at once, and the new visual is published through a change
 * notification so bound views update.
 */
using System.Windows;
using System.Windows.Media;
using GalaSoft.MvvmLight;
using Quaneno.QFan.Wpf.NYEnum;
using Quaneno.QFan.Wpf.Service;

namespace Quaneno.QFan.Wpf.ViewModel.ImportText
{
    public class SimplePictrureDisplay : ViewModelBase
    {
        public SimplePictrureDisplay(PictureService service, ImageType type)
        {
            this.Service = service;
            _ImageType = type;
            // Circle and grid drawers share the service; the circle uses outer radius 190 and
            // angle radius 195, and the grid uses 10×10 cells.
            this.Circle = new CircleDrawer { Service = service, Center = new Point(), OutRadius = 190, AngleRadius = 195 };
            this.Rectangle = new RectangleDrawer { Service = service, CellSize = new Size(10, 10) };
        }

        #region 公开属性
        public CircleDrawer Circle { get; }

        public RectangleDrawer Rectangle { get; }

        private DrawingVisual _DrawingVisual;

        public DrawingVisual DrawingVisual
        {
            get { return _DrawingVisual; }
            set
            {
                if (_DrawingVisual != value)
                {
                    _DrawingVisual = value;
                    this.RaisePropertyChanged("DrawingVisual");
                }
            }
        }

        protected PictureService Service { get; }

        private ImageType _ImageType;

        public virtual ImageType ImageType
        {
            get { return _ImageType; }
            set
            {
                if (_ImageType != value)
                {
                    _ImageType = value;
                    Draw();
                }
            }
        }

        private Picture _Pic;

        public Picture Pic
        {
            get { return _Pic; }
            set
            {
                if (_Pic != value)
                {
                    _Pic = value;
                    Draw();
                }
            }
        }
        #endregion

        #region Public Method

        /// <summary>
        /// Does nothing unless Pic exists and is flagged as a picture file; a null Pic becomes
        /// false through ??. The context is always closed, so when the service has no LEDs an empty
        /// visual still replaces the old one.
        /// </summary>
        public void Draw()
        {
            if (Pic?.PictureFile ?? false)
            {
                var drawingVisual = new DrawingVisual();
                var context = drawingVisual.RenderOpen();
                if (Service.LedCount > 0 && Pic != null)
                {
                    if (ImageType == ImageType.Rectangle)
                    {
                        Rectangle.Draw(context, Pic);
                    }
                    else
                    {
                        Circle.Draw(context, Pic);
                    }
                }
                context.Close();
                DrawingVisual = drawingVisual;
            }
        }

        #endregion

    }
}
