/*
 * Holds the selected chip body for a project, together with ROM size and usage figures for two
 * chips at once: the selected one and a recommended one. Each figure also has an EV copy and an
 * OTP copy, and the setters forward values between these pairs according to IsOTP. For an OTP
 * selection, OTP figures mirror the selected chip and EV figures mirror the recommended chip;
 * otherwise the roles reverse. When the body changes, usage figures are swapped if the OTP status
 * flipped. The table's ModifyRecommedIC rule then runs, and voice and mute limits are refreshed
 * from the mask ROM of whichever chip plays the EV role.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.QSpeech.Core.Rules;
using Quaneno.QSpeech.Core.Rules.NY3;
using Quaneno.Util;
using System.Linq;

namespace Quaneno.QSpeech.Core
{
    public class ListRuleOption_Chip : ListRuleOption<ICBody>
    {
        /// <summary>
        /// Supplies the ModifyRecommedIC rule that SetRecommedIC runs before its mask ROM lookup.
        /// </summary>
        readonly RulesTable ruleTable;

        /// <summary>
        /// Passes NY3A003B as the starting body and ItemType.ICBody as the item type to the base
        /// option; the series is kept for Initialization.
        /// </summary>
        public ListRuleOption_Chip
            (ChipSeries series
            , RulesTable ruleRuleTable
            , bool ruleEnable = true) : base(ICBody.NY3A003B, true, series, ItemType.ICBody, ruleRuleTable, ruleEnable)
        {
            ICSeries = series;
            ruleTable = ruleRuleTable;
        }

        /// <summary>
        /// Refreshes the recommended chip and the limits before the base handler runs, and raises
        /// the IsOTP notification last, because IsOTP is computed from Value.
        /// </summary>
        protected override void OnValueChanged(ICBody exValue, ICBody value)
        {

            // The XOR is true only when exactly one of the old and new bodies is OTP, which means
            // the EV and OTP roles trade places. Example: going from an EV chip with RomUsed 300
            // and RecommedIC_RomUsed 200 to an OTP chip leaves RomUsed at 200 and
            // RecommedIC_RomUsed at 300. If LockRomUsed is set, RomUsed keeps its value while the
            // recommended figure still takes the old one.
            if (ChipFactory.IsOTPChip(exValue) ^ ChipFactory.IsOTPChip(value))
            {
                int tempRomUsedSave = this.RomUsed;
                this.RomUsed = this.RecommedIC_RomUsed;
                this.RecommedIC_RomUsed = tempRomUsedSave;
            }
            this.SetRecommedIC();
            base.OnValueChanged(exValue, value);
            this.OnPropertyChanged("IsOTP");
        }

        /// <summary>
        /// Computed from Value on every read, so each EV or OTP setter routes by the current
        /// selection.
        /// </summary>
        public bool IsOTP { get { return Quaneno.QSpeech.Core.Factory.ChipFactory.IsOTPChip(this.Value); } }

        public ChipSeries ICSeries { get; }

        int _RomSize;

        int _RomSize_Program;

        public int ProgramRomSize
        {
            get
            {
                return this._RomSize_Program;
            }
            internal set
            {
                if (this._RomSize_Program != value)
                {
                    this._RomSize_Program = value;
                    this.OnPropertyChanged("ProgramRomSize");
                }
            }
        }

        /// <summary>
        /// Size of the selected chip's ROM. It is copied into RomSize_OTP or RomSize_EV, and that
        /// setter copies the value back here, where the equality check stops the loop. Example:
        /// with an OTP selection, setting 4096 stores it and sets RomSize_OTP to 4096, which sets
        /// RomSize to 4096 again and returns at once.
        /// </summary>
        public int RomSize
        {
            get { return this._RomSize; }
            internal set
            {
                if (_RomSize != value)
                {
                    this._RomSize = value;
                    this.OnPropertyChanged("RomSize");
                    if (IsOTP)
                    {
                        this.RomSize_OTP = value;
                    }
                    else {
                        this.RomSize_EV = value;
                    }
                }
            }
        }

        public int RomSize_OTP_Byte
        {
            get;
            internal set;
        }

        int _RomUsed;

        /// <summary>
        /// While true, RomUsed drops new values, including those forwarded from RomUsed_EV or
        /// RomUsed_OTP and from the swap in OnValueChanged.
        /// </summary>
        public bool LockRomUsed
        {
            internal get;
            set;
        }

        /// <summary>
        /// Inside this class it is only ever cleared, on each RomUsed change, so a true value marks
        /// a figure that has not been replaced since it was set.
        /// </summary>
        public bool RealRomUsed
        {
            get
            {
                return this._realRomUsed;
            }
            set
            {
                if (this._realRomUsed != value)
                {
                    this._realRomUsed = value;
                    this.OnPropertyChanged("RealRomUsed");
                }
            }
        }

        /// <summary>
        /// Usage of the selected chip. Unlike RomSize, it does not forward into the EV or OTP
        /// copies; values reach it from RomUsed_EV or RomUsed_OTP. A change is ignored while
        /// LockRomUsed is true.
        /// </summary>
        public int RomUsed
        {
            get { return this._RomUsed; }
            internal set
            {
                if (_RomUsed != value)
                {
                    if (!this.LockRomUsed)
                    {
                        this._RomUsed = value;
                        this.RealRomUsed = false;
                        this.OnPropertyChanged("RomUsed");

                    }
                }
            }
        }

        ICBody _RecommedIC;

        /// <summary>
        /// Read by SetRecommedIC in place of Value when the selected chip is OTP.
        /// </summary>
        public ICBody RecommedIC
        {
            get { return this._RecommedIC; }
            internal set
            {
                if (_RecommedIC != value)
                {
                    this._RecommedIC = value;
                    this.OnPropertyChanged("RecommedIC");
                }
            }
        }

        int _RecommedICRomUsed;

        /// <summary>
        /// Changed only within this class: by the swap in OnValueChanged, and by whichever of
        /// RomUsed_EV or RomUsed_OTP plays the recommended role.
        /// </summary>
        public int RecommedIC_RomUsed
        {
            get { return this._RecommedICRomUsed; }
            private set
            {
                if (_RecommedICRomUsed != value)
                {
                    this._RecommedICRomUsed = value;
                    this.OnPropertyChanged("RecommedIC_RomUsed");
                }
            }
        }

        int _RecommedICRomSize;

        /// <summary>
        /// Mirrored into RomSize_EV for an OTP selection and into RomSize_OTP otherwise, the
        /// reverse of RomSize.
        /// </summary>
        public int RecommedIC_RomSize
        {
            get { return this._RecommedICRomSize; }
            internal set
            {
                if (_RecommedICRomSize != value)
                {
                    this._RecommedICRomSize = value;
                    this.OnPropertyChanged("RecommedIC_RomSize");
                    if (IsOTP)
                    {
                        this.RomSize_EV = value;
                    }
                    else
                    {
                        this.RomSize_OTP = value;
                    }
                }
            }
        }

        /// <summary>
        /// These limits are written only by SetRecommedIC. They keep their last values when the
        /// looked-up body is neither of the two mask ROM types it handles.
        /// </summary>
        public int MuteLengthAligment { get; private set; }

        public int VoiceLengthAligment { get; private set; }

        public int MaxVoiceLength { get; private set; }

        public int MaxMuteLength { get; private set; }

        public override string ToString()
        {
            return string.Format("{0}", Value);
        }

        int _RomUsed_EV;
        bool _realRomUsed;

        /// <summary>
        /// Forwarded to RecommedIC_RomUsed for an OTP selection and to RomUsed otherwise. The field
        /// is stored even when LockRomUsed makes RomUsed ignore the value, and the notification is
        /// raised after forwarding.
        /// </summary>
        public int RomUsed_EV
        {
            get
            {
                return this._RomUsed_EV;
            }
            internal set
            {
                if (this._RomUsed_EV != value)
                {
                    this._RomUsed_EV = value;
                    if (IsOTP)
                    {
                        this.RecommedIC_RomUsed = value;

                    }
                    else
                    {
                        this.RomUsed = value;
                    }
                    this.OnPropertyChanged("RomUsed_EV");
                }
            }
        }

        int _RomSize_EV;

        /// <summary>
        /// Forwarded to RecommedIC_RomSize for an OTP selection and to RomSize otherwise; those
        /// setters forward back here and stop at the equality check.
        /// </summary>
        public int RomSize_EV
        {
            get
            {
                return this._RomSize_EV;
            }
            internal set
            {
                if (this._RomSize_EV != value)
                {
                    this._RomSize_EV = value;
                    this.OnPropertyChanged("RomSize_EV");
                    if (IsOTP)
                    {
                        this.RecommedIC_RomSize = value;

                    }
                    else
                    {
                        this.RomSize = value;
                    }
                }
            }
        }

        int _RomSize_OTP;

        /// <summary>
        /// Routed the opposite way to RomSize_EV: to RomSize for an OTP selection and to
        /// RecommedIC_RomSize otherwise.
        /// </summary>
        public int RomSize_OTP
        {
            get
            {
                return this._RomSize_OTP;
            }
            internal set
            {
                if (this._RomSize_OTP != value)
                {
                    this._RomSize_OTP = value;
                    this.OnPropertyChanged("RomSize_OTP");
                    if (IsOTP)
                    {
                        this.RomSize = value;

                    }
                    else
                    {
                        this.RecommedIC_RomSize = value;
                    }
                }
            }
        }

        int _RomUsed_OTP;

        /// <summary>
        /// Routed to RomUsed for an OTP selection and to RecommedIC_RomUsed otherwise, the reverse
        /// of RomUsed_EV.
        /// </summary>
        public int RomUsed_OTP
        {
            get
            {
                return this._RomUsed_OTP;
            }
            internal set
            {
                if (this._RomUsed_OTP != value)
                {
                    this._RomUsed_OTP = value;
                    if (IsOTP)
                    {
                        this.RomUsed = value;
                    }
                    else
                    {
                        this.RecommedIC_RomUsed = value;
                    }
                    this.OnPropertyChanged("RomUsed_OTP");
                }
            }
        }

        public int RomUsed_OTP_Byte { get; internal set; }

        internal void SetRecommedIC()
        {
            // Runs before RecommedIC or Value is read for the lookup below.
            this.ruleTable.ModifyRecommedIC.Excuse();

            // Looks up the EV-role chip: the recommended body when the selected one is OTP, and
            // the selected body otherwise.
            IMaskRom object_Body = MaskRomManager.GetBody((IsOTP ? this.RecommedIC : this.Value).GetDescription());
            if (object_Body is NY3MaskRom ny3rom)
            {
                this.MuteLengthAligment = ny3rom.VoiceLengthAlignment;
                this.VoiceLengthAligment = ny3rom.VoiceAlignment;
                this.MaxMuteLength = ny3rom.MaxMuteLength;
                this.MaxVoiceLength = ny3rom.MaxVoiceLength;

            }
            if (object_Body is Quaneno.Core.MicronMaskRomBase micronMaskRom)
            {
                this.MuteLengthAligment = 1;
                this.VoiceLengthAligment = 1;
                // Micron bodies get an alignment of 1 and no voice length cap. The mute cap is the
                // largest RomSizeInWord among bodies of the same family, and the appended 0 makes
                // Max return 0 instead of throwing when that family has no bodies.
                this.MaxMuteLength = MaskRomManager.GetBodies(object_Body.Family).Select(localMaskRom => localMaskRom.RomSizeInWord).Concat(new int[] { 0 }).Max();
                this.MaxVoiceLength = System.Int32.MaxValue;
            }
        }

        /// <summary>
        /// The EV and OTP setters act only when their stored value differs from 0. RomUsed and
        /// RecommedIC_RomUsed are therefore cleared through them only in that case.
        /// </summary>
        internal void Initialization()
        {

            this.Value = ChipFactory.GetInitializeICbody(this.ICSeries);
            this.RomUsed_EV = 0;
            this.RomUsed_OTP = 0;
            this.RomUsed_OTP_Byte = 0;
        }


    }
}
