/*
 * Edits the trim settings of a bin file: an oscillator offset chosen from a list of strings, and a
 * trim VDD chosen from the file's supported voltages. The constructor turns the config's current
 * values into the strings the lists hold. The internal TrimOffset and TrimVdd properties turn the
 * selections back into a float and a VoltageType. SupportTrimVdd is true only when both the file
 * and the device support VDD trimming.
 */
namespace Q_Writer.ViewModel
{
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;
    using Quaneno.QWriter.Core;
    using Quaneno.QWriter.Core.Factory;
    using Quaneno.USBClassLibrary;
    using Quaneno.Util;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    public class TrimSettingViewModel : ViewModelBase
    {
        private bool? _dialogResult;

        private bool _supportTrimVdd;
        /// <summary>
        /// Filled once from Helper, at field initialization.
        /// </summary>
        private IEnumerable<string> _trimOffsetList = Helper.GetTrimOffsetList();
        private List<string> _trimVddList;
        private string _selectTrimOffset;
        private string _selectTrimVdd;
        private RelayCommand _oKFileCommand;

        public TrimSettingViewModel(IDevice device, absBinFile binFile, ConfigData configData)
        {
            this._trimVddList = new List<string>();
            // Each supported voltage is kept as its description text, the same form that
            // SelectTrimVdd holds.
            foreach (var tv in binFile.TrimVddList)
            {
                this._trimVddList.Add(tv.GetDescription());
            }

            // Formatted with the invariant culture and one decimal, with a plus sign only for
            // positive values: 1.5 becomes "+1.5", -2 becomes "-2.0" and 0 becomes "0.0".
            this.SelectTrimOffset = FormattableString.Invariant($"{(configData.TrimOffset > 0 ? "+" : string.Empty)}{configData.TrimOffset:0.0}");
            // A TrimVDD that the file does not list falls back to V0's description.
            this.SelectTrimVdd = this._trimVddList.Contains(configData.TrimVDD.GetDescription()) ? configData.TrimVDD.GetDescription() : VoltageType.V0.GetDescription();
            // Both conditions must hold; a file that supports it on a device that does not gives
            // false.
            this.SupportTrimVdd = binFile.SupportTrimVdd && device.GetDevice().SupportTrimVdd;
        }

        public bool? DialogResult
        {
            get
            {
                return this._dialogResult;
            }

            set
            {
                this._dialogResult = value;
                this.RaisePropertyChanged("DialogResult");
            }
        }

        public bool SupportTrimVdd
        {
            get
            {
                return this._supportTrimVdd;
            }

            set
            {
                if (this._supportTrimVdd == value)
                {
                    return;
                }

                this._supportTrimVdd = value;
                this.RaisePropertyChanged("SupportTrimVdd");
            }
        }

        public IEnumerable<string> TrimOffsetList
        {
            get
            {
                return this._trimOffsetList;
            }

            set
            {
                // SequenceEqual throws ArgumentNullException for a null value, and an equal
                // sequence is skipped without notifying.
                if (this._trimOffsetList.SequenceEqual(value))
                {
                    return;
                }

                this._trimOffsetList = value;
                this.RaisePropertyChanged("TrimOffsetList");
            }
        }

        public List<string> TrimVddList
        {
            get
            {
                return this._trimVddList;
            }

            set
            {
                // The same rule as TrimOffsetList applies: null throws, and equal contents do not
                // notify.
                if (this._trimVddList.SequenceEqual(value))
                {
                    return;
                }

                this._trimVddList = value;
                this.RaisePropertyChanged("TrimVddList");
            }
        }

        public string SelectTrimOffset
        {
            get
            {
                return this._selectTrimOffset;
            }

            set
            {
                if (this._selectTrimOffset == value)
                {
                    return;
                }

                this._selectTrimOffset = value;
                this.RaisePropertyChanged("SelectTrimOffset");
            }
        }

        public string SelectTrimVdd
        {
            get
            {
                return this._selectTrimVdd;
            }

            set
            {
                if (this._selectTrimVdd == value)
                {
                    return;
                }

                this._selectTrimVdd = value;
                this.RaisePropertyChanged("SelectTrimVdd");
            }
        }

        internal float TrimOffset
        {
            get
            {
                // Parsed with the invariant culture, so "+1.5" reads back as 1.5 whatever the
                // machine's culture; a null or malformed selection throws.
                return float.Parse(this.SelectTrimOffset, CultureInfo.InvariantCulture.NumberFormat);
            }
        }

        internal VoltageType TrimVdd
        {
            get
            {
                // Turns the selected description back into a VoltageType through Helper.
                return Helper.ConvetTrimVdd(this.SelectTrimVdd);
            }
        }

        public RelayCommand OkCommand
        {
            get
            {
                return this._oKFileCommand ?? (this._oKFileCommand = new RelayCommand(this.ExecuteOkCommand));
            }
        }

        /// <summary>
        /// Only sets DialogResult; the selections are left as bound.
        /// </summary>
        private void ExecuteOkCommand()
        {
            this.DialogResult = true;
        }
    }
}
