/*
 * Links a CircleEditor to a PictureService and the current Picture. A change of the service copies
 * the ring geometry and redraws, and a change of the picture's data redraws. The commands shift,
 * undo, redo and pick a colour, and they work on a Picture only. Each time the service or the
 * picture is replaced, the handlers are moved to the new one, so the old one no longer triggers
 * Draw.
 */
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Quaneno.QFan.Wpf.Command;
using Quaneno.QFan.Wpf.Command.PictureUtility.UndoRedo;
using Quaneno.QFan.Wpf.Core;
using Quaneno.QFan.Wpf.Service;
using Quaneno.QFan.Wpf.ViewModel.ImportImage.Circle;

namespace Quaneno.QFan.Wpf.ViewModel.PictureEditor
{
    /// <summary>
    /// The round editor of the project's current picture: the ring follows the picture settings,
    /// and the picture can be turned a column either way, its edits undone and redone.
    /// </summary>
    public class CircleViewModel2 : CircleEditor
    {
        private PictureService _PicService;
        private ICommand _ShiftLeftCommand;
        private ICommand _ShiftRightCommand;
        private ICommand _UndoCommand;
        private ICommand _RedoCommand;
        private ICommand _ColorCommand;

        public ChipBody Chip { get; set; }

        public PictureService PicService
        {
            get => _PicService;
            set
            {
                // The handler is detached from the old service first, or its changes would keep
                // reshaping this editor.
                if (_PicService != null)
                {
                    _PicService.Changed -= OnServiceChanged;
                }
                _PicService = value;
                if (_PicService != null)
                {
                    _PicService.Changed += OnServiceChanged;
                    // Applies the new service's settings at once instead of waiting for its first
                    // Changed event; the handler ignores its argument.
                    OnServiceChanged(true);
                }
            }
        }

        public override PictureBase Pic
        {
            get => base.Pic;
            set
            {
                // The handler is moved from the old Picture to the new one; any other PictureBase
                // gets no handler.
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

        /// <summary>
        /// Null when Pic is not a Picture, which disables every command below.
        /// </summary>
        private Picture Picture => Pic as Picture;

        private void OnDataChanged(Picture picture)
        {
            Draw();
        }

        /// <summary>
        /// Takes the ring's sizes from the picture settings and centres it.
        /// </summary>
        private void OnServiceChanged(bool changed)
        {
            LedCount = PicService.LedCount;
            Resolution = PicService.Resolution;
            InRadius = PicService.Inside;
            Spacing = PicService.LED_Gap;
            LedWidth = PicService.LED_Width;
            StartAngle = PicService.Angle;
            // Places the centre at half DisplayWidth on both axes; a DisplayWidth of 400 gives the
            // point (200, 200).
            Center = new Point(DisplayWidth / 2, DisplayWidth / 2);
            Draw();
        }

        public ICommand ShiftLeftCommand => _ShiftLeftCommand ?? (_ShiftLeftCommand = new RelayCommand(() => Shift(-1), () => Picture != null));

        public ICommand ShiftRightCommand => _ShiftRightCommand ?? (_ShiftRightCommand = new RelayCommand(() => Shift(1), () => Picture != null));

        /// <summary>
        /// The shift is applied first and then recorded with the same offset and Resolution; -1
        /// turns the picture left and +1 turns it right.
        /// </summary>
        private void Shift(int offset)
        {
            Picture.Shift(offset, Resolution);
            Picture.Log.Push(new UndoCommand_Shift() { Picture = Picture, Offset = offset, Resolution = Resolution });
        }

        /// <summary>
        /// Draw is called explicitly after the log replays, so the view shows the restored state.
        /// </summary>
        public ICommand UndoCommand => _UndoCommand ?? (_UndoCommand = new RelayCommand(() => { Picture.Log.Undo(); Draw(); }, () => Picture?.Log.CanUndo == true));

        public ICommand RedoCommand => _RedoCommand ?? (_RedoCommand = new RelayCommand(() => { Picture.Log.Redo(); Draw(); }, () => Picture?.Log.CanRedo == true));

        /// <summary>
        /// Picks the drawing colour.
        /// </summary>
        public ICommand ColorCommand => _ColorCommand ?? (_ColorCommand = new RelayCommand(() =>
        {
            // The command starts from the picture's Current and the current colour, and its
            // Current is read back after Execute. An unchanged result leaves CurrentColor as it
            // was, because the setter compares values.
            var command = new LedColorCommand(Picture?.Current) { Current = CurrentColor };
            command.Execute(null);
            CurrentColor = command.Current;
        }, () => Picture != null));
    }
}
