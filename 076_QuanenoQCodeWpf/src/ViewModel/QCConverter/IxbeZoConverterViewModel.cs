/*
 * Drives a dialog that converts the current project into a .qc file for a chosen IxbeZo chip
 * variant. The constructor proposes a target file beside the project and selects the first chip.
 * Browse can replace the target through a save dialog. Convert can first find an external idb3
 * file, then subscribes to the converter's completion event and starts the conversion with the
 * project, target, chip body and builder resources. The completion handler opens the report and
 * the .qc file or shows the errors, then unsubscribes, closes the dialog window and clears the
 * wait cursor.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

using Quaneno.Core;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Converter;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Model;
using Quaneno.QCode.Wpf.Service;
using System;

using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.QCode.Wpf.ViewModel.QCConverter {

    /// <summary>
    /// Converts the current project to a .qc file for one of the IxbeZo package variants, then
    /// opens the report and the result.
    /// </summary>
    class IxbeZoConverterViewModel : ViewModelBase {

        #region Field
        ChipItem _CurrentChip;
        string _TargetFile = string.Empty;
        ICommand _BrowserCommand;
        ICommand _ConvertCommand;
        ICommand _WindowActivedCommand;
        /// <summary>
        /// Only the value 1 makes Convert use the example idb3 file from the QMidi folder. The
        /// starting value 2, and any other value, pass no external file.
        /// </summary>
        int _UseDeafultIDB = 2;
        #endregion

        #region Property

        QCConverterService QCConverter { get; } = new QCConverterService();

        /// <summary>
        /// The five chip variants offered for conversion. The first one is the initial selection.
        /// </summary>
        public IList<ChipItem> ChipList { get; }  = new List<ChipItem>()
        {
            new ChipItem(){ ID = MaskRomId.IxbeZo_9pin },
            new ChipItem(){ ID = MaskRomId.IxbeZo_11pin },
            new ChipItem(){ ID = MaskRomId.IxbeZo_13pin },
            new ChipItem(){ ID = MaskRomId.IxbeZo_15pin },
            new ChipItem(){ ID = MaskRomId.IxbeZo_16pin },
        };

        public IxbeZoConverterViewModel(DataService data,ExternalToolService tool, BuildService builder)
        {
            Data = data;
            ToolService = tool;
            Builder = builder;

            // The default target sits next to the project, so a project "song.prj" gives
            // "song_IxbeZo.qc" in the same folder.
            var qcFileName = Path.GetFileNameWithoutExtension(data.CurrentProject.FileName) + "_IxbeZo.qc";

            // The folder comes from the project file name, so the default target lands in the
            // project's own folder.
            TargetFile = Path.Combine(Path.GetDirectoryName(data.CurrentProject.FileName),qcFileName);
            CurrentChip = ChipList.FirstOrDefault();

        }
        public string TargetFile
        {
            // The stored text is returned with its extension forced to .qc. A target typed as
            // out.bin reads as out.qc everywhere, including Tooltip and Convert.
            get { return Path.ChangeExtension(_TargetFile, ".qc"); }
            set
            {
                if (_TargetFile != value)
                {
                    _TargetFile = value;
                    RaisePropertyChanged("TargetFile");
                    // Tooltip and TooltipIsEnable are computed from TargetFile and hold no state,
                    // so their changes are announced here.
                    RaisePropertyChanged("Tooltip");
                    RaisePropertyChanged("TooltipIsEnable");
                }
            }

        }
        public string Tooltip
        {
            // A relative target is resolved against the current directory to show a full path. A
            // blank target gives an empty string, which turns the tooltip off.
            get { return (!string.IsNullOrWhiteSpace(TargetFile)) ? Path.GetFullPath(TargetFile) : string.Empty; }
        }
        public bool TooltipIsEnable
        {
            get { return !string.IsNullOrWhiteSpace(Tooltip); }
        }

        public int UseDeafultIDB
        {
            get { return _UseDeafultIDB; }
            set
            {
                if (_UseDeafultIDB != value)
                {
                    _UseDeafultIDB = value;
                    RaisePropertyChanged("UseDeafultIDB");
                }
            }
        }
        public bool EnableUseDeafultIDB
        {
            get
            {
                // Asks the external tool service on every read whether a QMidi path exists.
                // WindowActived announces a change so that the binding asks again.
                string path; return  ToolService.GetQMidiPath(out path);
            }
        }


        DataService Data { get; }
        ExternalToolService ToolService { get; }
        BuildService Builder { get; }
        #endregion

        #region Window Property

        public ChipItem CurrentChip
        {
            get { return _CurrentChip; }
            set
            {
                if (_CurrentChip != value)
                {
                    try
                    {
                        _CurrentChip = value;
                        // The wait cursor covers only the change notification, which runs the
                        // handlers bound to CurrentChip. The finally block restores the cursor
                        // even if one of those handlers throws.
                        Mouse.OverrideCursor = Cursors.Wait;
                        RaisePropertyChanged("CurrentChip");
                    }
                    finally
                    {
                        Mouse.OverrideCursor = null;
                    }
                }
            }
        }

        #endregion

        #region Browser Command
        public ICommand BrowserCommand
        {
            get { return _BrowserCommand ?? (_BrowserCommand = new RelayCommand(Browser)); }
        }
        void Browser()
        {
            string[] fileNames;
            SaveFileInfo info = new SaveFileInfo()
            {
                InitialDirectory = ApplicationSetting.QcFileDirectory,
                Multiselect = false,
                Filter = "QCode files (*.qc)|*.qc",
                DefaultExt = "qc",
                OverwritePrompt = true,
                AddExtension = true,
            };
            // Only the first chosen file is used, and its folder is saved as the starting folder
            // for the next dialog.
            if (ShowDialogService.SaveFileDialog(info, out fileNames))
            {
                this.TargetFile = fileNames[0];
                ApplicationSetting.QcFileDirectory = System.IO.Path.GetDirectoryName(TargetFile);
            }
        }
        #endregion

        #region Convert Command

        public ICommand ConvertCommand
        {
            // The command is off while the target is blank or while the converter reports itself
            // busy.
            get { return _ConvertCommand ?? (_ConvertCommand = new RelayCommand<Window>(Convert, (w) => !string.IsNullOrWhiteSpace(TargetFile) && !QCConverter.Busy)); }
        }

        void Convert(Window window)
        {
            // The wait cursor set here is cleared only by the completion handler or by the early
            // return below.
            Mouse.OverrideCursor = Cursors.Wait;
            ConvertWindow = window;
            string IDB_File = string.Empty;

            if (UseDeafultIDB == 1)
            {
                if (ToolService.GetQMidiPath(out string midiPath))
                {
                    // This is plain string concatenation, so the QMidi path must end with a
                    // directory separator for the file to resolve inside that folder.
                    IDB_File = midiPath + "Example\\IxbeZo_GM_Ultimate.idb3";
                }
                else
                {
                    // Without a QMidi path the conversion is dropped before any event is
                    // subscribed.
                    MessageService.Show(MessageID.M0072_非法的路徑);
                    Mouse.OverrideCursor = null;
                    return;
                }
            }

            // Gets the chip body for the selected variant. CurrentChip must not be null here.
            var rom = MaskRomManager.GetBody(CurrentChip.ID);
            
            // The handler is added for each conversion and removed again inside the handler, so
            // handlers do not pile up across runs.
            QCConverter.OnConverComplete += QCConverter_OnConverComplent;
            QCConverter.Convert(new QcConvertConfig()
            {
                SourceFileName = Data.CurrentProject.FileName,
                TargetFileName = TargetFile,
                TargetBody = rom,
                PinRemapping = null,
                MidiOutputSampleRate = 0,
                ExternalIdb3FileName = IDB_File,
                ResourceSession = Builder.Resources,

            });
            
        }
        /// <summary>
        /// Kept so that the completion handler can close the dialog that started the conversion.
        /// </summary>
        Window ConvertWindow { get; set; }
        void QCConverter_OnConverComplent(Quaneno.QCode.Compiler.QcConverter.QcConvertResult obj)
        {
            if (obj.Result == CompileResultCode.Success)
            {
                // On success, both the HTML report and the produced .qc file are opened with
                // external tools.
                ToolService.InvokeHtmFile(obj.ReportFileName);
                ToolService.InvokeQCodeByPath(TargetFile);
            }
            else
            {
                switch (obj.Result)
                {
                    case CompileResultCode.InvalidFileType:
                    case CompileResultCode.InvalidBodyType:
                        // File-type and chip-body mismatches get one fixed message. Every other
                        // failure shows the converter's messages, one per line, in an error
                        // dialog.
                        MessageService.Show("M0065");
                        break;
                    default:
                        StringBuilder builder = new StringBuilder();
                        foreach (var v in obj.Messages)
                        {
                            builder.AppendLine(v.Message);
                        }
                        MessageService.ShowDialog(builder.ToString(), MessageBoxButton.OK, MessageBoxImage.Error, null);
                        break;
                }
            }
            // Runs for every result, so the dialog closes and the cursor resets whether or not the
            // conversion succeeded.
            QCConverter.OnConverComplete -= QCConverter_OnConverComplent;
            ConvertWindow?.Close();
            Mouse.OverrideCursor = null;
        }

        #endregion

        #region Window Actived
        public ICommand WindowActivedCommand
        {
            get { return _WindowActivedCommand ?? (_WindowActivedCommand = new RelayCommand<EventArgs>(WindowActived, false)); }
        }
        void WindowActived(EventArgs e)
        {
            RaisePropertyChanged(nameof(EnableUseDeafultIDB));
        }
        #endregion
    }


    public class ChipItem
    {
        public MaskRomId ID { get; set; }

        public override string ToString()
        {
            // The enum name goes through the resource helper, and the list shows whatever text the
            // helper returns.
            return ResourceHelper.Replace(ID.ToString());
        }

        Quaneno.Globalization.ResourceModeHelper ResourceHelper { get; } = new Quaneno.Globalization.ResourceModeHelper();
    }
}
