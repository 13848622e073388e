/*
 * Converts the current project's QCode to another chip and lets the user map each source pin to a
 * target pin. The constructor sorts the project's pins into roles: reset, IR TX, IR RX, matrix
 * input, matrix output, direct input, and everything left as direct output. Setting CurrentChip
 * builds an IoPinManager for the chosen chip and calls Initialize, which refills Items with one
 * row per source pin and proposes a target pin for each. ConvertCommand turns each row into a
 * source/target PinName pair and starts the converter. The converter's completion event then opens
 * the results or shows errors, closes the dialog window and restores the cursor.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Quaneno.Core;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Converter;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Service;
using Quaneno.QCode.Wpf.Model;
using Quaneno.QCode.Wpf.Service;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.QCode.Wpf.ViewModel.QCConverter
{
    internal class ConverterViewModel : ViewModelBase
    {
        /// <summary>
        /// Backing field for CurrentChip; every new value rebuilds PinManager and Items.
        /// </summary>
        private ChipItem _CurrentChip;
        private QCConverterService QCConverter { get; } = new QCConverterService();

        private IList<IoPin> DirectInput { get; set; }

        private IList<IoPin> DirectOutput { get; set; }

        private IList<IoPin> MatrixInput { get; set; }

        private IList<IoPin> MatrixOutput { get; set; }

        private IoPin Reset { get; set; }

        private IoPin IR_TX { get; set; }

        private IoPin IR_RX { get; set; }

        /// <summary>
        /// Unused target pins captured by Initialize, shared as the option list of matrix, input
        /// and output rows.
        /// </summary>
        private ObservableCollection<IoPin> FreePin { get; set; }

        /// <summary>
        /// Manager for the target chip, replaced on each chip change; the source pins come from the
        /// project instead.
        /// </summary>
        private IoPinManager PinManager { get; set; }

        /// <summary>
        /// In thousands: Convert multiplies by 1000, so the default 24 is passed as 24000.
        /// </summary>
        private int _MidiOutputSampleRate = 24;

        /// <summary>
        /// Set in the constructor to whether the project's melody database file exists.
        /// </summary>
        public bool Visible_MidiOutputSampleRate { get; } = true;

        public int MidiOutputSampleRate
        {
            get => _MidiOutputSampleRate;
            set
            {
                if (_MidiOutputSampleRate != value)
                {
                    _MidiOutputSampleRate = value;
                    this.RaisePropertyChanged(nameof(MidiOutputSampleRate));
                }
            }
        }
        /// <summary>
        /// Chips offered as targets; the id given to the constructor must be one of these, or First
        /// throws InvalidOperationException.
        /// </summary>
        public IList<ChipItem> ChipList { get; } = new List<ChipItem>() 
        {
            new ChipItem(){ID= MaskRomId.MJ_NY_1_A},
            new ChipItem(){ID= MaskRomId.MJ_NY_1_B},
            new ChipItem(){ID= MaskRomId.MJ_NY_1_C},
            new ChipItem(){ID= MaskRomId.MJ_NY_1_D},
            new ChipItem(){ID= MaskRomId.MJ_NY_2},
            new ChipItem(){ID= MaskRomId.MJ_NY_7_A},
            new ChipItem(){ID= MaskRomId.MJ_NY_9T_A},
            new ChipItem(){ID= MaskRomId.MJ_NY_9T_B},
            new ChipItem(){ID= MaskRomId.MJ_NY_9T_C},
            new ChipItem(){ID= MaskRomId.MJ_NY_9T_D},
            new ChipItem(){ID= MaskRomId.MJ_NY_3},
            new ChipItem(){ID= MaskRomId.MJ_NY_5},
            new ChipItem(){ID= MaskRomId.MJ_NY_9T_E},
            new ChipItem(){ID= MaskRomId.MJ_NY_9T_F},
            new ChipItem(){ID= MaskRomId.MJ_NY_9T_G},
            new ChipItem(){ID= MaskRomId.MJ_NY_9T_H},
            new ChipItem(){ID= MaskRomId.MJ_NY_4_A},
            new ChipItem(){ID= MaskRomId.MJ_NY_4_B},
            new ChipItem(){ID= MaskRomId.MJ_TM_2}
        };

        public ConverterViewModel(DataService data, ExternalToolService tool, BuildService builder, ChipService chips, MaskRomId id)
        {
            this.Data = data;
            this.ToolService = tool;
            this.Builder = builder;
            this.Chips = chips;
            this.Visible_MidiOutputSampleRate = System.IO.File.Exists(this.Data.CurrentProject.MelodyDatabase);
            // The source pins come from the project: PinManager (the target's) is only created by
            // the CurrentChip setter at the end of this constructor. The list is a copy, so the
            // removals below leave the project's pins alone.
            var source = this.Data.CurrentProject.IoPinManager;
            var pins = source.IoPins.ToList();

            // Drops the last three characters of the project file name and appends a suffix, so
            // "song.qc" becomes "song_NX1.qc".
            this.TargetFile = this.Data.CurrentProject.FileName.Substring(0, this.Data.CurrentProject.FileName.Length - 3) + "_NX1.qc";

            //單一接腳
            var OneList = source.GetPins(IOPinUsedType.Reset);

            // Only the first reset pin is kept, and it is taken out of the leftover list so it is
            // not treated as a direct output.
            if (OneList.Count > 0)
            {
                this.Reset = OneList[0];
                pins.Remove(this.Reset);
            }

            OneList = source.GetPins(IOPinUsedType.IR_TX);

            if (OneList.Count > 0)
            {
                this.IR_TX = OneList[0];
                pins.Remove(this.IR_TX);
            }

            OneList = source.GetPins(IOPinUsedType.MJNX1_IRInput);

            if (OneList.Count > 0)
            {
                this.IR_RX = OneList[0];
                pins.Remove(this.IR_RX);
            }

            this.MatrixInput = source.MatrixInputs.ToList();
            this.MatrixOutput = source.MatrixOutputs.ToList();
            this.DirectInput = source.GetPins(IOPinUsedType.GpioInput).ToList();
            // After these removals, every pin not claimed by another role becomes a direct output,
            // unused pins included.
            pins = pins.Except(this.MatrixInput).ToList();
            pins = pins.Except(this.MatrixOutput).ToList();
            pins = pins.Except(this.DirectInput).ToList();

            this.DirectOutput = pins;

            // Runs last because the CurrentChip setter calls Initialize, which reads all the role
            // lists filled above.
            this.CurrentChip = this.ChipList.First(e => e.ID == id);
        }

        private ICommand _BrowserCommand;
        /// <summary>
        /// 取得 開啟檔案命令
        /// </summary>
        public ICommand BrowserCommand => this._BrowserCommand ?? (this._BrowserCommand = new RelayCommand(this.Browser));

        private DataService Data { get; }

        private ExternalToolService ToolService { get; }

        private BuildService Builder { get; }

        private ChipService Chips { get; }

        private void Initialize()
        {
            // Called again on every chip change, so earlier rows are dropped first.
            this.Items.Clear();

            // The fixed-function rows record their target pins through SetPin before the
            // unused-pin query below runs.
            this.CreateReset();
            this.CreateIR_TX();
            this.CreateIR_RX();

            var pins = this.PinManager.GetPins(IOPinUsedType.None);

            this.FreePin = new ObservableCollection<IoPin>(pins);

            // Each step below receives the same list; the matrix and input steps remove the pins
            // they assign, so later roles get what is left. For example, with free pins A to E,
            // two matrix inputs and one matrix output, the output is offered whatever remains
            // after the inputs take theirs.
            this.CreatMatrixInput(pins);
            this.CreatMatrixOutput(pins);
            this.CreatInput(pins);
            this.CreatOutput(pins);
        }

        private void CreateReset()
        {
            // A reset row appears only when the target chip has a reset-capable pin and the source
            // used a reset pin; the user cannot edit it.
            var cpin = PinManager.GetPinByCapability(IOPinUsedType.Reset);
            if (cpin == null || this.Reset == null)
            {
                return;
            }

            var vm = new PinViewModel(this.Items)
            {
                Function = IOPinUsedType.Reset,
                Name = "Reset",
                Current = this.Reset,
                Assign = cpin,
                CanEdit = false
            };

            this.Items.Add(vm);
            this.PinManager.SetPin(cpin, IOPinUsedType.Reset);

        }

        private void CreateIR_TX()
        {
            var cpin = PinManager.GetPinByCapability(IOPinUsedType.IR_TX);
            if (cpin == null || this.IR_TX == null)
            {
                return;
            }

            var vm = new PinViewModel(this.Items)
            {
                Function = IOPinUsedType.IR_TX,
                Name = "IR TX",
                Current = this.IR_TX,
                Assign = cpin,
                CanEdit = false
            };

            this.Items.Add(vm);
            this.PinManager.SetPin(cpin, IOPinUsedType.IR_TX);
        }

        private void CreateIR_RX()
        {
            var cpin = PinManager.GetPinsByCapability(IOPinUsedType.MJNX1_IRInput);
            if (cpin.Count < 1 || this.IR_RX == null)
            {
                return;
            }

            // IR RX candidates leave out pins already used for reset or IR TX. The first remaining
            // candidate is proposed, and the row is editable only if a candidate remains.
            var cmode = PinManager.GetPins(IOPinUsedType.Reset, IOPinUsedType.IR_TX);
            cpin = cpin.Except(cmode).ToList();

            var current = cpin.FirstOrDefault();
            var vm = new PinViewModel(this.Items)
            {
                Function = IOPinUsedType.MJNX1_IRInput,
                Name = "IR RX",
                Current = this.IR_RX,
                Assign = current,
                Pins = new ObservableCollection<IoPin>(cpin),
                CanEdit = cpin.Count > 0
            };

            this.Items.Add(vm);
            this.PinManager.SetPin(current, IOPinUsedType.MJNX1_IRInput);
        }



        private void CreatMatrixInput(IList<IoPin> pins)
        {
            // Looks first for a run of pins that fit together as matrix inputs; rows beyond that
            // run fall back to the first free pins.
            var matrixs = this.GetAvailableMatrixInput(pins, MatrixInput.Count);
            var fs = new List<MatrixViewMode>();

            for (var ite = 0; ite < this.MatrixInput.Count; ite++)
            {
                var item = this.MatrixInput[ite];
                // Every matrix-input row gets the same list fs, which grows as rows are created.
                var vm = new MatrixViewMode(this.Items, fs)
                {
                    Function = IOPinUsedType.KeyMatrixInput,
                    Name = "Matrix Input",
                    Current = item,
                    Pins = this.FreePin,
                    CanEdit = pins.Count > 0
                };

                if (ite < matrixs.Count)
                {
                    vm.Assign = matrixs[ite];
                    pins.Remove(vm.Assign);
                }
                else if (pins.Count > 0)
                {
                    vm.Assign = pins[0];
                    pins.RemoveAt(0);
                }

                fs.Add(vm);
                this.Items.Add(vm);
            }
        }

        /// <summary>
        /// Scans pins in order, growing a run while MatrixViewMode.ValidPin accepts the run's last
        /// pin followed by the next one. A rejected pin keeps the longer run so far and starts a
        /// new run. It returns as soon as a run reaches count, otherwise the longer of the last and
        /// best runs, with ties going to the earlier run. Example with count 3: A-B valid, B-C not,
        /// C-D valid gives [A,B], then [C,D], and returns [A,B]. Empty input gives an empty list.
        /// </summary>
        private IList<IoPin> GetAvailableMatrixInput(IList<IoPin> pins, int count = 1)
        {
            var cs = new List<IoPin>();
            var fs = new List<IoPin>();

            foreach (var ite in pins)
            {
                if (fs.Count >= count)
                {
                    return fs;
                }

                if (fs.Count < 1 || MatrixViewMode.ValidPin(fs[fs.Count - 1], ite))
                {
                    fs.Add(ite);
                }
                else
                {
                    if (fs.Count > cs.Count)
                    {
                        cs = fs;
                    }
                    fs = new List<IoPin> { ite };
                }
            }

            return fs.Count > cs.Count ? fs : cs;
        }

        /// <summary>
        /// Matrix outputs take the next free pins in order, with no grouping check.
        /// </summary>
        private void CreatMatrixOutput(IList<IoPin> pins)
        {
            foreach (var item in this.MatrixOutput)
            {
                var vm = new PinViewModel(this.Items)
                {
                    Function = IOPinUsedType.KeyMatrixOutput,
                    Name = "Matix Output",
                    Current = item,
                    Pins = this.FreePin,
                    CanEdit = pins.Count > 0
                };

                if (pins.Count > 0)
                {
                    vm.Assign = pins[0];
                    pins.RemoveAt(0);
                }

                this.Items.Add(vm);
            }
        }

        private void CreatInput(IList<IoPin> pins)
        {
            foreach (var item in this.DirectInput)
            {
                var vm = new PinViewModel(this.Items)
                {
                    Function = IOPinUsedType.GpioInput,
                    Name = "Input",
                    Current = item,
                    Pins = this.FreePin,
                    CanEdit = pins.Count > 0
                };

                if (pins.Count > 0)
                {
                    vm.Assign = pins[0];
                    pins.RemoveAt(0);
                }

                this.Items.Add(vm);
            }
        }

        /// <summary>
        /// Output rows get proposals by index without removing pins: row i is offered pins[i], or
        /// null once the list runs out.
        /// </summary>
        private void CreatOutput(IList<IoPin> pins)
        {
            if (this.DirectOutput.Count > 0)
            {
                var fs = new ObservableCollection<IoPin>(this.FreePin);
                // A copy of FreePin with the None placeholder first, so an output can be left
                // unmapped without changing the list the other rows share.
                fs.Insert(0, ConverterViewModel.None);
                for (var ite = 0; ite < this.DirectOutput.Count; ite++)
                {
                    var item = this.DirectOutput[ite];
                    var vm = new PinViewModel(this.Items)
                    {
                        Function = IOPinUsedType.GpioOutput,
                        Name = "Output",
                        Current = item,
                        Assign = ite < pins.Count ? pins[ite] : null,
                        Pins = fs,
                        CanEdit = pins.Count > 0
                    };

                    this.Items.Add(vm);
                }
            }
        }

        /// <summary>
        /// Placeholder entry shown at the top of each output row's choices.
        /// </summary>
        public static IoPin None { get; } = new SpecialPin("-", (MicronPort)(-1), -3);

        public ChipItem CurrentChip
        {
            get => this._CurrentChip;
            set
            {
                if (this._CurrentChip != value)
                {
                    try
                    {
                        this._CurrentChip = value;
                        Mouse.OverrideCursor = Cursors.Wait;
                        // The chip body is created from the chip's name, and its result seeds the
                        // new target manager.
                        Chips.CreateChipBody(ChipBody.GetChipName(value.ID), out var result);
                        this.PinManager = new IoPinManager(result);
                        this.Initialize();
                        this.RaisePropertyChanged(nameof(this.CurrentChip));
                    }
                    finally
                    {
                        // Runs even if chip creation or Initialize throws, so the wait cursor is
                        // always cleared.
                        Mouse.OverrideCursor = null;
                    }
                }
            }
        }

        private string _TargetFile = string.Empty;
        public string TargetFile
        {
            // Always forces the .qc extension on read, so a stored "out.txt" reads as "out.qc".
            get => System.IO.Path.ChangeExtension(this._TargetFile, ".qc");
            set
            {
                if (this._TargetFile != value)
                {
                    this._TargetFile = value;
                    this.RaisePropertyChanged(nameof(this.TargetFile));
                    // Both derive from TargetFile, so they are raised with it for the bindings to
                    // refresh.
                    this.RaisePropertyChanged(nameof(this.Tooltip));
                    this.RaisePropertyChanged(nameof(this.TooltipIsEnable));
                }
            }
        }

        public string Tooltip
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(this.TargetFile))
                {
                    // A relative name is resolved against the process's current directory.
                    return System.IO.Path.GetFullPath(this.TargetFile);
                }

                return string.Empty;
            }
        }

        public bool TooltipIsEnable => !string.IsNullOrWhiteSpace(this.Tooltip);


        private ObservableCollection<PinViewModel> _Items = new ObservableCollection<PinViewModel>();
        public ObservableCollection<PinViewModel> Items
        {
            get => this._Items;
            set
            {
                if (this._Items != value)
                {
                    this._Items = value;
                    this.RaisePropertyChanged(nameof(this.Items));
                }
            }
        }

        private void Browser()
        {
            if (ShowDialogService.SaveFileDialog(new SaveFileInfo
            {
                InitialDirectory = ApplicationSetting.QcFileDirectory,
                Multiselect = false,
                Filter = "QCode files (*.qc)|*.qc",
                DefaultExt = "qc",
                OverwritePrompt = true,
                AddExtension = true
            }, out var cs))
            {
                // The first selected name becomes the target, and its folder is remembered for the
                // next dialog.
                this.TargetFile = cs[0];
                ApplicationSetting.QcFileDirectory = System.IO.Path.GetDirectoryName(this.TargetFile);
            }
        }

        private ICommand _ConvertCommand;
        public ICommand ConvertCommand => this._ConvertCommand ?? (this._ConvertCommand = new RelayCommand<Window>(this.Convert, this.CanConvert));

        /// <summary>
        /// Returns false at once if any direct input or matrix row lacks a target, while output
        /// rows may stay unassigned. Every row must also pass PinValid, a target name must be set,
        /// and the converter must not be busy.
        /// </summary>
        private bool CanConvert(Window window)
        {
            var isValid = true;

            foreach (var item in this.Items)
            {
                var pin = item.Function;

                if (pin == IOPinUsedType.GpioInput || pin == IOPinUsedType.KeyMatrixInput || pin == IOPinUsedType.KeyMatrixOutput)
                {
                    if (item.Assign == null)
                    {
                        return false;
                    }
                }

                isValid &= item.PinValid();
            }

            return isValid && !string.IsNullOrWhiteSpace(this.TargetFile) && !this.QCConverter.Busy;
        }

        private void Convert(Window window)
        {
            // The wait cursor stays until the completion handler resets it.
            Mouse.OverrideCursor = Cursors.Wait;
            this.ConvertWindow = window;
            var cspins = new List<Tuple<PinName, PinName>>();

            foreach (var ite in this.Items)
            {
                // Null, ground, and pins with a port are turned into PinName values by GetPin;
                // other pins become null.
                var cs = this.GetPin(ite.Current);
                var fs = this.GetPin(ite.Assign);
                cspins.Add(Tuple.Create(cs, fs));
            }

            // Subscribes for this run only; the handler unsubscribes, so repeated conversions do
            // not stack handlers.
            this.QCConverter.OnConverComplete += this.QCConverter_OnConverComplent;
            this.QCConverter.Convert(new QcConvertConfig
            {
                SourceFileName = this.Data.CurrentProject.FileName,
                TargetFileName = this.TargetFile,
                TargetBody = this.PinManager.CurrentChip.MicronMaskRom,
                PinRemapping = cspins,
                MidiOutputSampleRate = this.MidiOutputSampleRate * 1000,
                ResourceSession = this.Builder.Resources
            });
        }

        private Window ConvertWindow { get; set; }

        private void QCConverter_OnConverComplent(Quaneno.QCode.Compiler.QcConverter.QcConvertResult obj)
        {
            // On success the report page and the new QCode file are opened.
            if (obj.Result == CompileResultCode.Success)
            {
                ToolService.InvokeHtmFile(obj.ReportFileName);
                ToolService.InvokeQCodeByPath(this.TargetFile);
            }
            else if(obj.Result == CompileResultCode.FileNotFound || obj.Result == CompileResultCode.DirectoryNotFound)
            {
                // Missing file or folder shows a message by its key; any other failure lists each
                // converter message on its own line.
                MessageService.Show("M0065");
            }
            else
            {
                var text = new StringBuilder();

                foreach (var ite in obj.Messages)
                {
                    text.AppendLine(ite.Message);
                }

                MessageService.ShowDialog(text.ToString());
            }

            this.QCConverter.OnConverComplete -= this.QCConverter_OnConverComplent;
            // Closes the window that was passed to the command when conversion started.
            this.ConvertWindow?.Close();
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Maps null to null, the ground pin to PinName.GND, and any pin whose port is not P_NULL
        /// to PinName.Get(port, feet); every other pin gives null.
        /// </summary>
        public PinName GetPin(IoPin pin)
        {
            if(pin == null)
            {
                return null;
            }
            else if(pin.Equals(IoPin.GND))
            {
                return PinName.GND;
            }
            else if(pin.Port != MicronPort.P_NULL)
            {
                return PinName.Get(pin.Port, pin.Feet);
            }
            return null;
        }
    }
}
