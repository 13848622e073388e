/*
 * Couples a circular editor and a grid editor of the same picture into one editing screen, and
 * shows the current LED's position and color as text. A color change in either editor is copied
 * into the other. Both editors report their current LED to one handler, which fills LED, RES, R, G
 * and B. When the data service loads an item, both editors are pointed at that item's picture
 * service and current picture, and later chip changes on the item reach the circle. Tool commands
 * set the painting mode on the circle and then copy it to the grid, while undo, redo and the shift
 * commands are the circle's own.
 */
namespace Quaneno.QFan.Wpf.ViewModel {
    using System.Windows.Input;
    using System.Windows.Media;

    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;

    using Quaneno.QFan.Wpf.Command;
    using Quaneno.QFan.Wpf.Command.PictureUtility;
    using Quaneno.QFan.Wpf.Core;
    using Quaneno.QFan.Wpf.Model;
    using Quaneno.QFan.Wpf.ViewModel.ImportImage;
    using Quaneno.QFan.Wpf.ViewModel.PictureEditor;

    public class PictureEditorViewModel : ViewModelBase {
        private DataService Service {
            get;
        }

        private string _led;
        private string _res;
        private string _R;
        private string _G;
        private string _B;

        public CircleViewModel2 Circle {
            get;
        } = new CircleViewModel2();

        public GridViewModel2 Grid {
            get;
        } = new GridViewModel2 {
            CellSize = new System.Windows.Size(12, 12)
        };

        public PictureEditorViewModel(DataService service) {
            this.Service = service;

            this.Circle.CurrentLedChanged += this.CurrentLedChanged;
            this.Circle.CurrentColorChange += e =>
            {
                this.Grid.CurrentColor = e;
            };
            this.Grid.CurrentLedChanged += this.CurrentLedChanged;
            this.Grid.CurrentColorChange += e =>
            {
                this.Circle.CurrentColor = e;
            };

            // Called with null before any item is loaded, so all five read-outs start as "-"
            // rather than null.
            this.CurrentLedChanged(null);

            // Each load subscribes to the new item's OnChipChanged, and only the circle is given
            // the chip; the grid gets the picture service and picture but no chip.
            service.OnLoad += (DataItem item) =>
            {
                this.Circle.Chip = item.Chip;
                this.Circle.PicService = item.PicService;
                this.Circle.Pic = item.PicService.CurrentPicture;

                this.Grid.PicService = item.PicService;
                this.Grid.Pic = item.PicService.CurrentPicture;

                item.OnChipChanged += (DataItem e) =>
                {
                    this.Circle.Chip = e.Chip;
                };
            };
        }

        /// <summary>
        /// Either editor may raise this, but the color is always read from the circle's picture,
        /// which OnLoad sets to the same CurrentPicture the grid gets. The positions are shown
        /// one-based: LED 0 at Resolution 3 gives LED "1" and RES "4".
        /// </summary>
        private void CurrentLedChanged(CoordinateBase coordinate) {
            if (coordinate == null || this.Circle.Pic == null) {
                this.LED = "-";
                this.RES = "-";
                this.R = "-";
                this.G = "-";
                this.B = "-";
                return;
            }

            this.LED = string.Format("{0}", coordinate.LED + 1);
            this.RES = string.Format("{0}", coordinate.Resolution + 1);

            // The picture is indexed as [Resolution, LED], not [LED, Resolution].
            Color color = this.Circle.Pic[coordinate.Resolution, coordinate.LED];

            // A fully transparent cell is reported as 0, 0, 0 whatever its stored channels hold.
            if (color.A == 0) {
                this.R = "0";
                this.G = "0";
                this.B = "0";
                return;
            }

            this.R = string.Format("{0}", color.R);
            this.G = string.Format("{0}", color.G);
            this.B = string.Format("{0}", color.B);
        }

        /// <summary>
        /// This setter and the RES, R, G and B setters raise PropertyChanged only when the text
        /// really changes.
        /// </summary>
        public string LED {
            get {
                return this._led;
            }
            set {
                if (this._led != value) {
                    this._led = value;
                    this.RaisePropertyChanged("LED");
                }
            }
        }

        public string RES {
            get {
                return this._res;
            }
            set {
                if (this._res != value) {
                    this._res = value;
                    this.RaisePropertyChanged("RES");
                }
            }
        }

        public string R {
            get {
                return this._R;
            }
            set {
                if (this._R != value) {
                    this._R = value;
                    this.RaisePropertyChanged("R");
                }
            }
        }

        public string G {
            get {
                return this._G;
            }
            set {
                if (this._G != value) {
                    this._G = value;
                    this.RaisePropertyChanged("G");
                }
            }
        }

        public string B {
            get {
                return this._B;
            }
            set {
                if (this._B != value) {
                    this._B = value;
                    this.RaisePropertyChanged("B");
                }
            }
        }

        private ICommand _ImportTextCommand;

        public ICommand ImportTextCommand {
            get {
                // Created on first read and cached, so every binding gets the same command
                // instance.
                return this._ImportTextCommand ?? (this._ImportTextCommand = new UtilCommand_ImportText(this.Service));
            }
        }

        private ICommand _ImportImageCommand;

        public ICommand ImportImageCommand {
            get {
                return this._ImportImageCommand ??
                        (this._ImportImageCommand = new UtilCommand_ImportImage(this.Service));
            }
        }

        /// <summary>
        /// Handed straight through from the circle, so the grid gets no shift, undo or redo of its
        /// own here.
        /// </summary>
        public ICommand ShiftLeftCommand {
            get {
                return this.Circle.ShiftLeftCommand;
            }
        }

        public ICommand ShiftRightCommand {
            get {
                return this.Circle.ShiftRightCommand;
            }
        }

        public ICommand UndoCommand {
            get {
                return this.Circle.UndoCommand;
            }
        }

        public ICommand RedoCommand {
            get {
                return this.Circle.RedoCommand;
            }
        }

        private ICommand _ColorImageCommand;

        public ICommand ColorCommand {
            get {
                return this._ColorImageCommand ?? (this._ColorImageCommand =
                    new RelayCommand(this.LEDColor, this.CanLEDColor));
            }
        }

        /// <summary>
        /// Enabled exactly when the circle's own color command can run.
        /// </summary>
        private bool CanLEDColor() {
            return this.Circle.ColorCommand.CanExecute(null);
        }

        /// <summary>
        /// The circle's color command runs first, so that CurrentColor already holds the new choice
        /// before it is copied to the picture service and the grid.
        /// </summary>
        private void LEDColor() {
            this.Circle.ColorCommand.Execute(null);
            this.Circle.PicService.CurrentColor = this.Circle.CurrentColor;
            this.Grid.CurrentColor = this.Circle.CurrentColor;
        }

        private ICommand _PaintBucketCommand;

        public ICommand PaintBucketCommand {
            get {
                return this._PaintBucketCommand ?? (this._PaintBucketCommand = new RelayCommand(this.PaintBucket));
            }
        }

        /// <summary>
        /// The mode is set on the circle first and then read back, so both editors always end up in
        /// the same mode; Pen and Pipette do the same.
        /// </summary>
        private void PaintBucket() {
            this.Circle.Painting = PaintingMode.PaintBucket;
            this.Grid.Painting = this.Circle.Painting;
        }

        private ICommand _PenCommand;

        public ICommand PenCommand {
            get {
                return this._PenCommand ?? (this._PenCommand = new RelayCommand(this.Pen));
            }
        }

        private void Pen() {
            this.Circle.Painting = PaintingMode.Pen;
            this.Grid.Painting = this.Circle.Painting;
        }

        private ICommand _PipetteCommand;

        public ICommand PipetteCommand {
            get {
                return this._PipetteCommand ?? (this._PipetteCommand = new RelayCommand(this.Pipette));
            }
        }

        private void Pipette() {
            this.Circle.Painting = PaintingMode.Pipette;
            this.Grid.Painting = this.Circle.Painting;
        }
    }
}
