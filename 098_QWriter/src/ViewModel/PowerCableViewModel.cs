/*
 * Offers a choice of power level in decibels whose allowed options depend on the chip. The
 * constructor picks a chip table from the OTP id, exposes it as List for binding and preselects a
 * level, falling back to Db0 when the requested one is disabled in that table. DecibelValue holds
 * the choice, and GetPowerData maps it to the table's integer value. OkCommand sets AllowClosing
 * before DialogResult.
 */
namespace Q_Writer.ViewModel
{
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    using Quaneno.Bin.Core.Options;
    using Quaneno.Core;
    using Quaneno.Util;
    using System.Collections.Generic;

    public class PowerCableViewModel : ViewModelBase
    {
        private Decibel _decibelValue;
        private bool? _dialogResult;
        private RelayCommand _oKFileCommand;
        /// <summary>
        /// This table is used for any chip not matched in the constructor; the constructor replaces
        /// it for PAY7501 and PAY7502.
        /// </summary>
        private readonly OtherChipDefinition ChipDefinition = new OtherChipDefinition();
        private Dictionary<Decibel, Option> _list = new Dictionary<Decibel, Option>();

        public PowerCableViewModel(Otp otp, Decibel defaultDecibel)
        {
            // The two checks are independent ifs on one id, so at most one matches and replaces
            // the default table.
            if (otp.Id == OtpId.PAY7501)
            {
                this.ChipDefinition = new NY3P035xDefinition();
            }

            if (otp.Id == OtpId.PAY7502)
            {
                this.ChipDefinition = new NY3P065xDefinition();
            }

            this.List = this.ChipDefinition.List;

            // Indexing throws KeyNotFoundException if defaultDecibel is not a key of the table;
            // each table holds Db0, DbN30 and DbN60. For example, PAY7501 with DbN30 finds that
            // entry disabled and selects Db0.
            this.DecibelValue = this.List[defaultDecibel].Enabled
                ? defaultDecibel
                : Decibel.Db0;
        }

        public Decibel DecibelValue
        {
            get
            {
                return this._decibelValue;
            }

            set
            {
                if (this._decibelValue == value)
                {
                    return;
                }
                this._decibelValue = value;
                this.RaisePropertyChanged("DecibelValue");
            }
        }

        public Dictionary<Decibel, Option> List
        {
            get
            {
                return this._list;
            }
            private set
            {
                this._list = value;
                this.RaisePropertyChanged("_list");
            }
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

        /// <summary>
        /// Looks the current choice up in the chip table and returns its Value. For PAY7501, Db0
        /// gives 1; for PAY7502, every level gives 0; for other chips, DbN30 gives 1.
        /// </summary>
        public int GetPowerData()
        {
            return this.ChipDefinition.List[this.DecibelValue].Value;
        }

        public RelayCommand OkCommand
        {
            get
            {
                return this._oKFileCommand ?? (this._oKFileCommand = new RelayCommand(this.ExecuteOkCommand));
            }
        }

        public bool AllowClosing { get; private set; }

        private void ExecuteOkCommand()
        {
            // Set before DialogResult so that whatever reacts to the DialogResult change already
            // sees AllowClosing as true.
            this.AllowClosing = true;
            this.DialogResult = true;
        }

        /// <summary>
        /// An immutable entry of a chip table: Enabled marks whether the level may be chosen, Value
        /// is the integer GetPowerData returns, and Text is the decibel's description for display.
        /// </summary>
        public class Option
        {
            internal Option(Decibel decibel, bool enabled, int value)
            {
                this.Decibel = decibel;
                this.Enabled = enabled;
                this.Value = value;
                this.Text = decibel.GetDescription();
            }
            public bool Enabled { get; }
            public Decibel Decibel{ get; }
            public int Value{ get; }
            public string Text { get; }
        }

        private class OtherChipDefinition
        {
            internal virtual Dictionary<Decibel, Option> List { get; }
            public OtherChipDefinition()
            {
                this.List = new Dictionary<Decibel, Option>
                {
                    {Decibel.Db0,new Option(Decibel.Db0,true,2)},
                    {Decibel.DbN30,new Option(Decibel.DbN30,true,1)},
                    {Decibel.DbN60,new Option(Decibel.DbN60,true, 0)}
                };
            }
        }

        private class NY3P035xDefinition : OtherChipDefinition
        {
            /// <summary>
            /// Overrides the getter so that callers holding an OtherChipDefinition reference read
            /// this table instead of the base one.
            /// </summary>
            internal override Dictionary<Decibel, Option> List { get; }
            public NY3P035xDefinition()
            {
                this.List = new Dictionary<Decibel, Option>
                {
                    {Decibel.Db0,new Option(Decibel.Db0,true,1)},
                    {Decibel.DbN30,new Option(Decibel.DbN30,false,1)},
                    {Decibel.DbN60,new Option(Decibel.DbN60,true, 0)}
                };
            }
        }

        private class NY3P065xDefinition : OtherChipDefinition
        {
            internal override Dictionary<Decibel, Option> List { get; }
            public NY3P065xDefinition()
            {
                this.List = new Dictionary<Decibel, Option>
                {
                    {Decibel.Db0,new Option(Decibel.Db0,true,0)},
                    {Decibel.DbN30,new Option(Decibel.DbN30,false,0)},
                    {Decibel.DbN60,new Option(Decibel.DbN60,false, 0)}
                };
            }
        }
    }
}
