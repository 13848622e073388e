/*
 * Builds a browsable list of chip families and their OTP bodies, shows the option addresses and
 * firmware settings of whichever body the user selects, and exports option tables to CSV. The
 * constructor fills ChipInfos once. Each selection change clears and refills ChipConfigs and
 * FirmwareConfigs, then records the body name in _selectBody, which the export commands read back.
 * CheckBody is the shared gate for a body name: it rejects empty names, unknown bodies and bodies
 * without download information, and shows an error box for each. The small classes at the end are
 * the row types these collections hold.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Quaneno.Configure.Core;
using Quaneno.Core;
using Quaneno.Util;
using Q_Writer.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;

namespace Q_Writer.ViewModel
{
    public class ChipConfigTableViewModel : ViewModelBase
    {
        /// <summary>
        /// Name of the body whose tables were last filled. It is assigned only at the end of
        /// ExecuteSelectedItemChanged, after CheckBody has accepted the name, and both export
        /// commands resolve it again through CheckBody. It stays null until the first accepted
        /// selection.
        /// </summary>
        private string _selectBody;
        private bool _selectChipFamily;
        private RelayCommand<RoutedPropertyChangedEventArgs<object>> _selectedItemChangedCommand;
        private RelayCommand _exportCsvCommand;
        private RelayCommand _exportHtmlCommand;
        /// <summary>
        /// ChipInfos is a plain List filled once by the constructor. ChipConfigs and
        /// FirmwareConfigs are observable collections that are cleared and refilled in place on
        /// every selection, so bound views update without their property setters running.
        /// </summary>
        private List<ChipInfoViewModel> _chipInfos = new List<ChipInfoViewModel>();
        private ObservableCollection<ChipConfig> _chipConfigs = new ObservableCollection<ChipConfig>();
        private ObservableCollection<FirmwareConfig> _firmwareConfigs = new ObservableCollection<FirmwareConfig>();
        public ChipConfigTableViewModel()
        {
            // Runs inside the constructor, so ChipInfos is already complete before any caller can
            // read it.
            CreateChipInfo();
        }

        public List<ChipInfoViewModel> ChipInfos
        {
            get { return _chipInfos; }

            set
            {
                // This is a reference comparison: assigning the same list instance raises nothing,
                // while a different instance with equal contents still raises PropertyChanged.
                if (_chipInfos == value)
                {
                    return;
                }

                _chipInfos = value;
                RaisePropertyChanged(nameof(ChipInfos));
            }
        }

        public ObservableCollection<ChipConfig> ChipConfigs
        {
            get { return _chipConfigs; }
            set
            {
                if (_chipConfigs == value)
                {
                    return;
                }

                _chipConfigs = value;
                RaisePropertyChanged(nameof(ChipConfigs));
            }
        }

        public ObservableCollection<FirmwareConfig> FirmwareConfigs
        {
            get { return _firmwareConfigs; }
            set
            {
                if (_firmwareConfigs == value)
                {
                    return;
                }

                _firmwareConfigs = value;
                RaisePropertyChanged(nameof(FirmwareConfigs));
            }
        }

        public bool SelectChipFamily
        {
            get { return _selectChipFamily; }
            set
            {
                if (_selectChipFamily == value)
                {
                    return;
                }

                _selectChipFamily = value;
                RaisePropertyChanged(nameof(SelectChipFamily));
            }
        }

        #region Private Method
        /// <summary>
        /// For each family in the fixed list, asks OtpManager for its bodies and keeps those whose
        /// ChipId0 is not 4094 and whose OtpDownloadInformation is set. Each kept body becomes a
        /// ChipData named by its Id. Families with no kept bodies are omitted, so ChipInfos can
        /// hold fewer entries than the list, and it keeps the list's order.
        /// </summary>
        private void CreateChipInfo()
        {
            var chipFamilys = new List<ChipFamily>
            {
                ChipFamily.FAMILY_FEBIRD,
                ChipFamily.FAMILY_COCKATOO,
                ChipFamily.FAMILY_HORNBILL,
                ChipFamily.FAMILY_CROW,
                ChipFamily.FAMILY_SIRIUS,
                ChipFamily.FAMILY_CUCKOO,
                ChipFamily.FAMILY_MACAW,
                ChipFamily.FAMILY_CROSSBILL,
                ChipFamily.FAMILY_PEACOCK,
                ChipFamily.FAMILY_LESHAN,
                ChipFamily.FAMILY_FAMTNKADUAL,
                ChipFamily.FAMILY_OWLDOUBLE,
                ChipFamily.FAMILY_TYPE1CLASS3,
                ChipFamily.FAMILY_TYPE2CLASS3,
                ChipFamily.FAMILY_TYPE4CLASS3,
                ChipFamily.FAMTYPE5CLASS,
            };

            foreach (var family in chipFamilys)
            {
                var chipDatas = OtpManager.GetBodies(family);

                var pcbDatas = new List<ChipData>();
                foreach (var chip in chipDatas)
                {
                    // ExecuteExportCsvCommand's family branch repeats these same two filters, so a
                    // family export covers the same bodies that appear here for that family.
                    if (chip.ChipId0 == 4094)
                    {
                        continue;
                    }
                    if (chip.OtpDownloadInformation != null)
                    {
                        // Only the Id's string form is kept. ExecuteSelectedItemChanged later
                        // turns this name back into a body through CheckBody and
                        // OtpManager.GetBody.
                        pcbDatas.Add(new ChipData()
                        {
                            Name = chip.Id.ToString()
                        });
                    }
                }

                if (pcbDatas.Count == 0)
                {
                    continue;
                }
                // Name is the family's GetDescription text; Body is the filtered list built above.
                var data = new ChipInfoViewModel()
                {
                    Name = family.GetDescription(),
                    Body = pcbDatas
                };

                // Adds to the existing list instance, so the ChipInfos setter is not involved, and
                // List<T> raises no collection notifications of its own.
                ChipInfos.Add(data);
            }
        }
        #endregion

        public RelayCommand<RoutedPropertyChangedEventArgs<object>> SelectedItemChangedCommand
        {
            get
            {
                // The command is created on first read and cached, so every later read returns the
                // same instance.
                return _selectedItemChangedCommand ?? (_selectedItemChangedCommand =
                    new RelayCommand<RoutedPropertyChangedEventArgs<object>>(ExecuteSelectedItemChanged));
            }
        }

        /// <summary>
        /// Rebuilds both tables for a new selection. Both collections are cleared first, so every
        /// early return leaves them empty. Then it adds one ChipConfig row per download option,
        /// followed by a fixed sequence of thirteen firmware settings read from the same download
        /// information.
        /// </summary>
        private void ExecuteSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            ChipConfigs.Clear();
            FirmwareConfigs.Clear();

            // Only ChipData entries carry a body name. Any other selected object, such as a
            // ChipInfoViewModel family entry or null, leaves both tables empty and shows no error.
            if (!(e.NewValue is ChipData data))
            {
                return;
            }
            // When Item1 is false, CheckBody has already shown the matching error box.
            var bodyTable = CheckBody(data.Name);
            if (bodyTable.Item1 == false)
            {
                return;
            }

            foreach (var configItem in bodyTable.Item2.OtpDownloadInformation.Options)
            {
                var chipConfig = new ChipConfig();
                chipConfig.Name = configItem.Name;
                // A multi-bit option shows its bit range, a single-bit option shows one bit. For
                // example, Address 0x1A with EndBit 7 and StartBit 4 gives "0x1A[7:4]"; with
                // Length 1 it gives "0x1A[7]".
                chipConfig.Address = configItem.Length > 1 ? $"0x{configItem.Address:X2}[{configItem.EndBit}:{configItem.StartBit}]" : $"0x{configItem.Address:X2}[{configItem.EndBit}]";
                ChipConfigs.Add(chipConfig);
            }

            // Each setting is looked up by name. When TryGetOption returns false the value shows
            // as 0xFF. X2 pads to at least two uppercase hex digits, so 5 becomes "0x05", while
            // 0x1234 keeps all four digits.
            FirmwareConfigs.Add(new FirmwareConfig()
            {
                Name = "WRITER_Enter_Mode",
                Value = $"0x{(bodyTable.Item2.OtpDownloadInformation.TryGetOption<ulong>("WRITER_Enter_Mode", out var enterMode) ? enterMode : 0xFF):X2}"
            });

            FirmwareConfigs.Add(new FirmwareConfig()
            {
                Name = "WRITER_Program_Mode",
                Value = $"0x{(bodyTable.Item2.OtpDownloadInformation.TryGetOption<ulong>("WRITER_Program_Mode", out var programMode) ? programMode : 0xFF):X2}"
            });

            FirmwareConfigs.Add(new FirmwareConfig()
            {
                Name = "MTPFR_type",
                Value = $"0x{(bodyTable.Item2.OtpDownloadInformation.TryGetOption<ulong>("MTPFR_type", out var mtpfrType) ? mtpfrType : 0xFF):X2}"
            });

            FirmwareConfigs.Add(new FirmwareConfig()
            {
                Name = "MTPFR",
                Value = $"0x{(bodyTable.Item2.OtpDownloadInformation.TryGetOption<ulong>("MTPFR", out var mtpfr) ? mtpfr : 0xFF):X2}"
            });

            FirmwareConfigs.Add(new FirmwareConfig()
            {
                Name = "MTPFR_number",
                Value = $"0x{(bodyTable.Item2.OtpDownloadInformation.TryGetOption<ulong>("MTPFR_number", out var mtpfrNumber) ? mtpfrNumber : 0xFF):X2}"
            });

            FirmwareConfigs.Add(new FirmwareConfig()
            {
                Name = "MTP_Parameter1",
                Value = $"0x{(bodyTable.Item2.OtpDownloadInformation.TryGetOption<ulong>("MTP_Parameter1", out var mtpParameter1) ? mtpParameter1 : 0xFF):X2}"
            });

            FirmwareConfigs.Add(new FirmwareConfig()
            {
                Name = "MTP_Parameter2",
                Value = $"0x{(bodyTable.Item2.OtpDownloadInformation.TryGetOption<ulong>("MTP_Parameter2", out var mtpParameter2) ? mtpParameter2 : 0xFF):X2}"
            });

            FirmwareConfigs.Add(new FirmwareConfig()
            {
                Name = "MTP_Parameter3",
                Value = $"0x{(bodyTable.Item2.OtpDownloadInformation.TryGetOption<ulong>("MTP_Parameter3", out var mtpParameter3) ? mtpParameter3 : 0xFF):X2}"
            });

            FirmwareConfigs.Add(new FirmwareConfig()
            {
                Name = "IHRC_Special",
                Value = $"0x{(bodyTable.Item2.OtpDownloadInformation.TryGetOption<ulong>("IHRC_Special", out var iHRCSpecial) ? iHRCSpecial : 0xFF):X2}"
            });

            FirmwareConfigs.Add(new FirmwareConfig()
            {
                Name = "ILRC_Special",
                Value = $"0x{(bodyTable.Item2.OtpDownloadInformation.TryGetOption<ulong>("ILRC_Special", out var iLRCSpecial) ? iLRCSpecial : 0xFF):X2}"
            });

            FirmwareConfigs.Add(new FirmwareConfig()
            {
                Name = "IVRC_Special",
                Value = $"0x{(bodyTable.Item2.OtpDownloadInformation.TryGetOption<ulong>("IVRC_Special", out var iVRCSpecial) ? iVRCSpecial : 0xFF):X2}"
            });

            FirmwareConfigs.Add(new FirmwareConfig()
            {
                Name = "Program_High_Voltage_setting",
                Value = $"0x{(bodyTable.Item2.OtpDownloadInformation.TryGetOption<ulong>("Program_High_Voltage_setting", out var MTP_Program_High_Voltage_setting) ? MTP_Program_High_Voltage_setting : 0xFF):X2}"
            });

            FirmwareConfigs.Add(new FirmwareConfig()
            {
                Name = "MTP_CP_Type",
                Value = $"0x{(bodyTable.Item2.OtpDownloadInformation.TryGetOption<ulong>("MTP_CP_Type", out var MTP_CP_Type) ? MTP_CP_Type : 0xFF):X2}"
            });

            // Recorded last, so only a selection that has passed CheckBody and filled the tables
            // becomes the target of the export commands.
            _selectBody = data.Name;
        }

        public RelayCommand ExportCsvCommand
        {
            get
            {
                return _exportCsvCommand ??
                    (_exportCsvCommand = new RelayCommand(ExecuteExportCsvCommand));
            }
        }

        /// <summary>
        /// When SelectChipFamily is set, every body of the selected body's family is exported,
        /// again skipping ChipId0 4094 and bodies without download information. Otherwise only the
        /// selected body is exported. The CSV is
        /// built before the save dialog opens, so a cancelled save discards it.
        /// </summary>
        private void ExecuteExportCsvCommand()
        {
            // Resolves the recorded body again. Before any accepted selection, _selectBody is null
            // and CheckBody reports the empty-name error.
            var check = CheckBody(_selectBody);
            if (check.Item1 == false)
            {
                return;
            }

            var csv = new StringBuilder();
            // The header row is written unquoted, while every data row written by ListOptions
            // quotes its fields.
            var title = new List<string> { "IC Body", "Option Name", "Option Address" };
            csv.AppendLine(string.Join(",", title));

            var otp = check.Item2;
            if (SelectChipFamily)
            {
                // otp.Family is the family of the selected body, so the export lists that body
                // together with its siblings, in the order GetBodies returns them.
                var chips = OtpManager.GetBodies(otp.Family);
                foreach (var chip in chips)
                {
                    if (chip.ChipId0 == 4094 || chip.OtpDownloadInformation == null)
                    {
                        continue;
                    }
                    ListOptions(chip, csv);
                }
            }
            else
            {
                ListOptions(otp, csv);
            }

            var sfd = new Microsoft.Win32.SaveFileDialog { Filter = "CSV Files | *.csv", RestoreDirectory = true };
            // ShowDialog returns bool?, so a cancel (false) and a null result both end here, and
            // the already-built CSV is dropped.
            if (sfd.ShowDialog() != true)
            {
                return;
            }
            // WriteAllText replaces any existing file at the chosen path. The OK message appears
            // only after the write returns.
            File.WriteAllText(sfd.FileName, csv.ToString());
            MessageBoxService.ShowMessage(Quaneno.QWriter.Core.MessageTable.OK);
        }

        /// <summary>
        /// Appends one CSV line per download option. The body's Id goes only into the first line,
        /// and later lines carry an empty quoted first field. For two options the lines read
        /// "&lt;Id&gt;","OptA","0x10[3:0]" then "","OptB","0x11[2]". A body with no options adds no
        /// lines, so its Id does not appear at all.
        /// </summary>
        private void ListOptions(Otp otp, StringBuilder csv)
        {
            var flag = true;
            foreach (var option in otp.OtpDownloadInformation.Options)
            {
                var body = string.Empty;
                if (flag)
                {
                    body = otp.Id.ToString();
                    flag = false;
                }
                // Uses the same address format as the on-screen ChipConfig table.
                var address = option.Length > 1 ? $"0x{option.Address:X2}[{option.EndBit}:{option.StartBit}]" : $"0x{option.Address:X2}[{option.EndBit}]";
                var item = new List<string> { "\"" + body + "\"", "\"" + option.Name + "\"", "\"" + address + "\"" };
                csv.AppendLine(string.Join(",", item));
            }
        }

        public RelayCommand ExportHtmlCommand
        {
            get
            {
                return _exportHtmlCommand ??
                    (_exportHtmlCommand = new RelayCommand(ExecuteExportHtmlCommand));
            }
        }

        private void ExecuteExportHtmlCommand()
        {
            var check = CheckBody(_selectBody);
            if (check.Item1 == false)
            {
                return;
            }
        }

        /// <summary>
        /// Checks a body name in three steps, each failing with its own error box: a null or empty
        /// name, a name OtpManager resolves to OtpId.Unknown, and a body with no
        /// OtpDownloadInformation. On failure Item2 is the Unknown body rather than null, so
        /// callers test Item1 first. On success Item2 is the resolved body, and its download
        /// information is present.
        /// </summary>
        private Tuple<bool, Otp> CheckBody(string icBody)
        {
            if (string.IsNullOrEmpty(icBody))
            {
                MessageBoxService.ShowError("Selected IC body is null.");
                return new Tuple<bool, Otp>(false, OtpManager.GetBody(OtpId.Unknown));
            }
            var otp = OtpManager.GetBody(icBody);
            if (otp.Id == OtpId.Unknown)
            {
                MessageBoxService.ShowError("Unknown IC body.");
                return new Tuple<bool, Otp>(false, OtpManager.GetBody(OtpId.Unknown));
            }
            if (otp.OtpDownloadInformation == null)
            {
                MessageBoxService.ShowError("No Download Information.");
                return new Tuple<bool, Otp>(false, OtpManager.GetBody(OtpId.Unknown));
            }
            return new Tuple<bool, Otp>(true, otp);
        }
    }

    /// <summary>
    /// One family entry holding its display name and the ChipData rows of its bodies. Each setter
    /// raises PropertyChanged only when the new value differs by equality from the stored one.
    /// </summary>
    public class ChipInfoViewModel : GalaSoft.MvvmLight.ObservableObject
    {
        private string _name;
        private List<ChipData> _body;

        public ChipInfoViewModel()
        {
        }

        public string Name
        {
            get { return _name; }

            set
            {
                if (_name == value)
                {
                    return;
                }

                _name = value;
                RaisePropertyChanged();
            }
        }

        public List<ChipData> Body
        {
            get { return _body; }
            set
            {
                if (_body == value)
                {
                    return;
                }

                _body = value;
                RaisePropertyChanged();
            }
        }
    }

    /// <summary>
    /// A selectable body entry whose Name is the body Id text. CheckBody turns it back into a body.
    /// </summary>
    public class ChipData
    {
        public string Name { get; set; }
    }

    /// <summary>
    /// One option row: the option name and its formatted address text.
    /// </summary>
    public class ChipConfig
    {
        public string Name { get; set; }

        public string Address { get; set; }
    }

    /// <summary>
    /// One firmware setting row: the setting name and its value as "0x"-prefixed hex text.
    /// </summary>
    public class FirmwareConfig
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }
}
