/*
 * Holds the selected chip body and keeps ROM size and usage figures for it and for a recommended
 * chip, seen both as current/recommended and as EV/OTP. For an OTP body the current chip is the
 * OTP view and the recommended chip the EV view; for other bodies it is the reverse. Setters
 * forward values across these views, and each setter's equality guard stops the forwarding from
 * looping. A body change swaps the used counts when OTP-ness flips and reloads length limits from
 * the relevant body's mask ROM.
 */
using Quaneno.Core;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Core.Factory;

namespace Quaneno.QTone.Core
{
    public sealed class ListRuleOption_Chip : ListRuleOption<ICBody>
    {
        public ListRuleOption_Chip(ChipSeries series, RulesTable ruleFactory, bool ruleEnable = true)
            : base(ICBody.NY2D001A, true, series, ItemType.ICBody, ruleFactory, ruleEnable)
        {
            this.ICSeries = series;
            this.ruleTable = ruleFactory;
        }

        protected override void OnValueChanged(ICBody exValue, ICBody value)
        {
            // When the body switches between OTP and non-OTP, current and recommended trade their
            // EV/OTP roles, so their used counts are swapped to stay on the right view. Example:
            // an OTP body has RomUsed 500 (OTP) and RecommedIC_RomUsed 800 (EV); after a move to a
            // non-OTP body RomUsed is 800 and RecommedIC_RomUsed is 500.
            if (ChipSeriesFactory.IsOTPChip(exValue) ^ ChipSeriesFactory.IsOTPChip(value))
            {
                int tempvar = this.RomUsed;
                this.RomUsed = RecommedIC_RomUsed;
                RecommedIC_RomUsed = tempvar;
            }

            // Runs before the base handling, so the alignment and maximum-length properties
            // already match the new body when listeners are notified.
            this.SetRecommedIC();

            base.OnValueChanged(exValue, value);
            OnPropertyChanged("ICBody");
            OnPropertyChanged("IsOTP");
        }

        public bool IsOTP => ChipSeriesFactory.IsOTPChip(Value);
        public ChipSeries ICSeries { get; }

        /// <summary>
        /// SetRecommedIC uses this table to run its ModifyRecommedIC rule.
        /// </summary>
        private readonly RulesTable ruleTable;
        private int _RomSize;
        private int _RomUsed;
        private int _RecommedICRomUsed;
        private int _RecommedICRomSize;
        private int _RomSize_Program;

        public int ProgramRomSize
        {
            get { return this._RomSize_Program; }
            internal set
            {
                if (this._RomSize_Program != value)
                {
                    this._RomSize_Program = value;
                    this.OnPropertyChanged("ProgramRomSize");
                }
            }
        }

        public int RomSize
        {
            get { return this._RomSize; }
            internal set
            {
                if (this._RomSize != value)
                {
                    this._RomSize = value;
                    this.OnPropertyChanged("RomSize");
                    // Example: on an OTP body, setting RomSize to 100 also sets RomSize_OTP to
                    // 100. That setter forwards 100 back to RomSize, and the unchanged value stops
                    // the chain there.
                    if (IsOTP)
                    {
                        this.RomSize_OTP = value;
                    }
                    else
                    {
                        this.RomSize_EV = value;
                    }
                }
            }
        }

        public int RomUsed
        {
            get { return this._RomUsed; }
            // Unlike the size setters, this does not forward to the EV or OTP used values; those
            // values forward into it instead.
            internal set
            {
                if (this._RomUsed != value)
                {
                    this._RomUsed = value;
                    this.OnPropertyChanged("RomUsed");
                }
            }
        }

        public ICBody RecommedIC
        {
            get { return this._RecommedIC; }
            internal set
            {
                if (this._RecommedIC != value)
                {
                    this._RecommedIC = value;
                    this.OnPropertyChanged("RecommedIC");
                }
            }
        }

        public int RecommedIC_RomUsed
        {
            get { return this._RecommedICRomUsed; }
            // Only the EV/OTP used setters and the swap in OnValueChanged change this.
            private set
            {
                if (this._RecommedICRomUsed != value)
                {
                    this._RecommedICRomUsed = value;
                    this.OnPropertyChanged("RecommedIC_RomUsed");
                }
            }
        }

        public int RecommedIC_RomSize
        {
            get { return this._RecommedICRomSize; }
            internal set
            {
                if (this._RecommedICRomSize != value)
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

        private ICBody _RecommedIC = ICBody.NY2D001A;

        /// <summary>
        /// SetRecommedIC fills these from the mask ROM. They keep their previous values when no
        /// NY2MaskRom is found.
        /// </summary>
        public int MuteLengthAligment { get; private set; }
        public int VoiceLengthAligment { get; private set; }
        public int MaxVoiceLength { get; private set; }
        public int MaxMuteLength { get; private set; }

        /// <summary>
        /// Returns the body name from Value rather than the looked-up Text.
        /// </summary>
        public override string ToString()
        {
            return this.Value.ToString();
        }

        private int _RomUsed_EV;

        public int RomUsed_EV
        {
            get { return this._RomUsed_EV; }
            internal set
            {
                if (this._RomUsed_EV != value)
                {
                    this._RomUsed_EV = value;
                    // EV usage belongs to the recommended chip on an OTP body and to the current
                    // chip otherwise.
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

        private int _RomSize_EV;

        public int RomSize_EV
        {
            get { return this._RomSize_EV; }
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

        private int _RomSize_OTP;

        public int RomSize_OTP
        {
            get { return this._RomSize_OTP; }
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

        private int _RomUsed_OTP;

        public int RomUsed_OTP
        {
            get { return this._RomUsed_OTP; }
            internal set
            {
                if (this._RomUsed_OTP != value)
                {
                    this._RomUsed_OTP = value;
                    // OTP usage belongs to the current chip on an OTP body and to the recommended
                    // chip otherwise.
                    if (IsOTP)
                    {
                        RomUsed = value;
                    }
                    else
                    {
                        this.RecommedIC_RomUsed = value;
                    }

                    this.OnPropertyChanged("RomUsed_OTP");
                }
            }
        }

        internal void SetRecommedIC()
        {
            // The rule runs before the body is chosen, so any change it makes to RecommedIC is
            // seen below.
            this.ruleTable.ModifyRecommedIC.Excuse();
            // Limits come from the non-OTP body: the recommended one when the current body is OTP,
            // otherwise the current one. Its name string is used to find the mask ROM.
            var bodyASIC = IsOTP ? RecommedIC : Value;
            var bodyMaskRom = MaskRomManager.GetBody(bodyASIC.ToString()) as NY2MaskRom;
            if (bodyMaskRom != null)
            {
                // The NY2D series fixes the mute alignment at 1; other series use the mask ROM's
                // voice length alignment.
                MuteLengthAligment = Series == ChipSeries.NY2D ? 1 :  bodyMaskRom.VoiceLengthAlignment;
                VoiceLengthAligment = bodyMaskRom.VoiceAlignment;
                MaxMuteLength = bodyMaskRom.MaxMuteLength;
                MaxVoiceLength = bodyMaskRom.MaxVoiceLength;
            }
        }

        internal void Initialization()
        {
            // Setting Value runs the full change path only if the initial body differs from the
            // current one.
            this.Value = ChipSeriesFactory.GetInitializeICbody(this.ICSeries);
            // Zeroing both used counts clears RomUsed and RecommedIC_RomUsed through the
            // forwarding, whatever the body type.
            this.RomUsed_EV = 0;
            this.RomUsed_OTP = 0;
        }
    }
}
