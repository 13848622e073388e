/*
 * Holds the state that every picture editor shares: the picture, the rendered visual, the place
 * under the mouse, the drawing colour, the tool and the colour mode. Setting Pic raises the change
 * and calls the subclass's Draw, which is expected to rebuild DrawingVisual. A subclass turns
 * mouse input into CurrentLED and then calls one of the tool methods. Those methods read
 * CurrentLED directly, so it must be non-null before any of them runs. Pencil and bucket edits on
 * a Picture go onto its Log only when the colour actually changes, so clicking a place with the
 * colour it already has leaves the history alone.
 */
using System;
using System.Windows.Media;
using GalaSoft.MvvmLight;
using Quaneno.QFan.Wpf.Command.PictureUtility.UndoRedo;
using Quaneno.QFan.Wpf.Core;
using Quaneno.QFan.Wpf.Service;

namespace Quaneno.QFan.Wpf.ViewModel.ImportImage
{
    /// <summary>
    /// A picture editor: draws Pic into DrawingVisual and paints it with the current tool. The
    /// left button paints the current colour, the right one erases; the edits of a project
    /// picture go into its undo history.
    /// </summary>
    public abstract class ImageEditorBase : ViewModelBase
    {
        private PictureBase _Pic;
        private DrawingVisual _DrawingVisual;
        private CoordinateBase _CurrentLED;
        private Color _CurrentColor = Colors.White;
        private PaintingMode _Painting = PaintingMode.Pen;
        private ColorMode _Mode = ColorMode.Full;

        public event Action<CoordinateBase> CurrentLedChanged;
        public event Action<Color> CurrentColorChange;

        public abstract int LedCount { get; set; }

        public abstract int Resolution { get; set; }

        public abstract void Draw();

        public virtual PictureBase Pic
        {
            get => _Pic;
            set
            {
                // The comparison is by reference, so assigning the same picture again neither
                // notifies nor redraws.
                if (_Pic != value)
                {
                    _Pic = value;
                    RaisePropertyChanged(nameof(Pic));
                    // Draw runs inside the setter, before an overriding setter in a subclass gets
                    // control back, so the first draw of a new picture happens before the subclass
                    // attaches its own handlers.
                    Draw();
                }
            }
        }

        public DrawingVisual DrawingVisual
        {
            get => _DrawingVisual;
            protected set
            {
                _DrawingVisual = value;
                RaisePropertyChanged(nameof(DrawingVisual));
            }
        }

        /// <summary>
        /// The place under the mouse; null off the picture.
        /// </summary>
        public CoordinateBase CurrentLED
        {
            get => _CurrentLED;
            // No PropertyChanged is raised here, only CurrentLedChanged, and it fires even when
            // the value is unchanged or null.
            set
            {
                _CurrentLED = value;
                CurrentLedChanged?.Invoke(value);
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
                    RaisePropertyChanged(nameof(CurrentColor));
                    CurrentColorChange?.Invoke(value);
                }
            }
        }

        public PaintingMode Painting
        {
            get => _Painting;
            set
            {
                if (_Painting != value)
                {
                    _Painting = value;
                    RaisePropertyChanged(nameof(Painting));
                }
            }
        }

        /// <summary>
        /// The colour reduction of the picture being imported.
        /// </summary>
        public ColorMode Mode
        {
            get => _Mode;
            set
            {
                if (_Mode != value)
                {
                    _Mode = value;
                    RaisePropertyChanged(nameof(Mode));
                }
            }
        }

        /// <summary>
        /// Returns false while no place is current, so the first place reached is never mistaken
        /// for the last one.
        /// </summary>
        protected bool EqualCurrentLED(CoordinateBase coordinate)
        {
            return CurrentLED != null && CurrentLED.Equals(coordinate);
        }

        /// <summary>
        /// The left button paints CurrentColor and the right button paints Transparent. The undo
        /// entry gets a new CoordinateBase built from the current values, not CurrentLED itself, so
        /// a later move of the mouse cannot shift the recorded place.
        /// </summary>
        protected virtual void PencilMode(bool onLeft)
        {
            var original = Pic[CurrentLED.Resolution, CurrentLED.LED];
            var paint = onLeft ? CurrentColor : Colors.Transparent;
            Pic[CurrentLED.Resolution, CurrentLED.LED] = paint;
            if (Pic is Picture picture && original != paint)
            {
                picture.Log.Push(new UndoCommand_Pencil()
                {
                    Picture = picture,
                    Pixel = new CoordinateBase() { Resolution = CurrentLED.Resolution, LED = CurrentLED.LED },
                    Original = original,
                    Paint = paint
                });
            }
        }

        /// <summary>
        /// Takes the colour under the mouse; an unlit place gives nothing.
        /// </summary>
        protected virtual void PipetteMode()
        {
            var color = Pic[CurrentLED.Resolution, CurrentLED.LED];
            // Transparent marks an unlit place, so picking one keeps the colour that was there
            // before.
            if (color != Colors.Transparent)
            {
                CurrentColor = color;
            }
        }

        /// <summary>
        /// Fills the region of one colour round the mouse; only a project picture can.
        /// </summary>
        protected virtual void PaintBucketMode(bool onLeft)
        {
            // Any other PictureBase is left untouched, because only Picture has PaintBucket and
            // Log.
            if (Pic is Picture picture)
            {
                var original = picture[CurrentLED.Resolution, CurrentLED.LED];
                var paint = onLeft ? CurrentColor : Colors.Transparent;
                // The fill receives original as the colour to replace and always runs. Its list of
                // changed places is only recorded when original differs from paint.
                var changed = picture.PaintBucket(new Coordinate() { Resolution = CurrentLED.Resolution, LED = CurrentLED.LED, Color = paint }, original);
                if (original != paint)
                {
                    var undo = new UndoCommand_PaintBucket() { Picture = picture, Original = original, Paint = paint };
                    undo.Data.AddRange(changed);
                    picture.Log.Push(undo);
                }
            }
        }
    }
}
