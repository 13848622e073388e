using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace Quaneno.QFan.Wpf.Service
{
    /// <summary>
    /// The pictures of a project, the one being edited, and the picture settings: LED count,
    /// resolution (columns round the fan), drawing colour and the editor's geometry. Every change
    /// raises Changed.
    /// </summary>
    public class PictureService
    {
        private int _LedCount = 12;
        private int _Resolution = 128;
        private Picture _CurrentPicture;
        private Color _CurrentColor = Colors.White;
        private int _Inside = 50;
        private int _LED_Width = 10;
        private int _LED_Gap;
        private double _Angle;

        public event Action<bool> Changed;
        public event Action<int> OnLedCountChanged;
        public event Action<int> OnResolutionChanged;

        private void RaiseChanged()
        {
            Changed?.Invoke(true);
        }

        public List<Picture> Items { get; } = new List<Picture>();

        public int Count => Items.Count;

        public bool ValidIndex(int index)
        {
            return index >= 0 && index < Items.Count;
        }

        public bool ValidLED(int led)
        {
            return led >= 0 && led < LedCount;
        }

        public bool ValidResolution(int resolution)
        {
            return resolution >= 0 && resolution < Resolution;
        }

        public bool ValidCoordinate(Core.CoordinateBase coordinate)
        {
            return ValidLED(coordinate.LED) && ValidResolution(coordinate.Resolution);
        }

        /// <summary>
        /// The radius of the round editor's outer edge: the free middle, then the LED bands with
        /// the gaps between them.
        /// </summary>
        public double OutRadius => Inside + LedCount * LED_Width + Math.Max(0, LedCount - 1) * LED_Gap;

        /// <summary>
        /// Adds the picture at the end, and makes it the current one when select is true.
        /// </summary>
        public void Add(Picture picture, bool select)
        {
            Items.Add(picture);
            RaiseChanged();
            if (select)
            {
                CurrentPicture = picture;
            }
        }

        public void Remove(Picture picture)
        {
            if (Items.Remove(picture))
            {
                if (CurrentPicture == picture)
                {
                    CurrentPicture = Items.Count > 0 ? Items[0] : null;
                }
                RaiseChanged();
            }
        }

        public Picture CurrentPicture
        {
            get => _CurrentPicture;
            set
            {
                _CurrentPicture = value;
            }
        }

        public int LedCount
        {
            get => _LedCount;
            set
            {
                if (_LedCount != value)
                {
                    _LedCount = value;
                    RaiseChanged();
                    OnLedCountChanged?.Invoke(value);
                }
            }
        }

        public int Resolution
        {
            get => _Resolution;
            set
            {
                if (_Resolution != value)
                {
                    _Resolution = value;
                    RaiseChanged();
                    OnResolutionChanged?.Invoke(value);
                }
            }
        }

        public Color CurrentColor
        {
            get => _CurrentColor;
            set
            {
                if (_CurrentColor != value)
                {
                    _CurrentColor = value;
                    RaiseChanged();
                }
            }
        }

        /// <summary>
        /// Radius left free in the middle of the round editor.
        /// </summary>
        public int Inside
        {
            get => _Inside;
            set
            {
                if (_Inside != value)
                {
                    _Inside = value;
                    RaiseChanged();
                }
            }
        }

        public int LED_Width
        {
            get => _LED_Width;
            set
            {
                if (_LED_Width != value)
                {
                    _LED_Width = value;
                    RaiseChanged();
                }
            }
        }

        public int LED_Gap
        {
            get => _LED_Gap;
            set
            {
                if (_LED_Gap != value)
                {
                    _LED_Gap = value;
                    RaiseChanged();
                }
            }
        }

        /// <summary>
        /// Rotation of the round editor, in degrees.
        /// </summary>
        public double Angle
        {
            get => _Angle;
            set
            {
                if (_Angle != value)
                {
                    _Angle = value;
                    RaiseChanged();
                }
            }
        }
    }
}
