/*
 * Computes max-sentence suffixes for the PD group and later groups from bin-file options, ignoring
 * the wrapped field's own result. Ny3PDMaxSentenceRule caches its result per field. It chooses
 * between a fixed one-wire table, keyed by the step table type given to the rule, and a value
 * derived from the jump-sentence offset. Ny3PEMaxSentenceRule yields " / 32", or " / 14" when
 * two-wire mode is enabled and the pin type is Trim.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.OptionFields;

namespace Quaneno.Bin.Html.Rules.Ny3
{
    /// <summary>
    /// For PD,PE,PF ... those group's Max Sentence.
    /// </summary>
    class Ny3PDMaxSentenceRule : AbstractRule
    {
        /// <summary>
        /// Step table type passed to every field this rule creates; it selects the one-wire case.
        /// </summary>
        private StepTableType tablenum;

        public Ny3PDMaxSentenceRule(StepTableType tablenum)
        {
            this.tablenum = tablenum;
        }

        protected override IOptionField Execute(IOptionField orig)
        {
            return new Field(orig, tablenum);
        }

        private class Field : OptionFieldAdapter
        {
            public Field(IOptionField other, StepTableType tablenum) : base(other)
            {
                this.tablenum = tablenum;
            }

            private IResult _result;
            private StepTableType tablenum;

            public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
            {
                // The first result is cached and returned for all later calls on this field, so
                // later targets or bin files do not change it.
                if (_result is null)
                    _result = GetResult(target, binfile);

                return _result;
            }

            private IResult GetResult(IGetOptionable target, IBinFileWrap binfile)
            {
                // OneWireEnable reads i_2_wire_mode_select. When it is Enable the fixed table is
                // used; otherwise the offset path is taken.
                if (OneWireEnable(binfile))
                    return OneWireSentenceMax(target, binfile);
                return HWSentenceMax(binfile);
            }

            private IResult HWSentenceMax(IBinFileWrap binfile)
            {
                var ret = binfile.GetOption(OptionItem.basic_ext_jump_sentence_offset);
                if (ret is null) return new GeneralResult("", 0);

                int value = ret.GetValue();
                if (value == 0)
                    return new GeneralResult("", 0);

                var okysen = false;
                var ret2 = binfile.GetOption(OptionItem.pin_oky2_sentence_set);
                if (ret2 is not null)
                    okysen = ((ITypeResult<OKYSentenceType>)ret2).Value == OKYSentenceType.OKYSentence1;

                // Example: an offset of 40 with OKYSentence1 gives " / 20", and with any other
                // sentence set, or none, it gives " / 40". The cast above throws if the option is
                // not an ITypeResult<OKYSentenceType>.
                if (okysen)
                    value /= 2;

                return new GeneralResult(string.Format(" / {0}", value), value);
            }

            private IResult OneWireSentenceMax(IGetOptionable target, IBinFileWrap binfile)
            {
                var pintype = (binfile.GetOption(OptionItem.pin_i_type) as ITypeResult<Quaneno.Bin.Core.Options.PinType>);
                bool isTrim = pintype is not null && pintype.Value == Quaneno.Bin.Core.Options.PinType.Trim;
                var oky = (binfile.GetOption(OptionItem.pin_oky2_sentence_set) as ITypeResult<OKYSentenceType>);
                bool isOk1 = oky is not null && oky.Value == OKYSentenceType.OKYSentence1;

                // InternalTable gives " / 32" for OKYSentence1, otherwise " / 62". New gives " /
                // 30" for Trim pins, " / 60" for OKYSentence1, otherwise no suffix, with Trim
                // checked first. Other table types get no suffix, and every result here carries
                // value 0.
                switch (tablenum)
                {
                    case StepTableType.InternalTable:
                        if (isOk1)
                            return new GeneralResult(" / 32", 0);
                        return new GeneralResult(" / 62", 0);

                    case StepTableType.New:
                        if (isTrim)
                            return new GeneralResult(" / 30", 0);
                        if (isOk1)
                            return new GeneralResult(" / 60", 0);
                        break;
                }

                return new GeneralResult("", 0);
            }

            private bool OneWireEnable(IBinFileWrap binfile)
            {
                var twowire = binfile.GetOption(OptionItem.i_2_wire_mode_select) as ITypeResult<SwitchType>;
                // A missing or differently typed option counts as disabled.
                if (twowire is null) return false;

                return twowire.Value == SwitchType.Enable;
            }
        }
    }

    /// <summary>
    /// For PE,PF ... those group's Max Sentence.
    /// </summary>
    class Ny3PEMaxSentenceRule : AbstractRule
    {
        protected override IOptionField Execute(IOptionField orig)
        {
            return new Field(orig);
        }

        private class Field : OptionFieldAdapter
        {
            public Field(IOptionField other) : base(other)
            {
            }

            public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
            {
                var twowire = binfile.GetOption(OptionItem.i_2_wire_mode_select) as ITypeResult<SwitchType>;
                var pintype = binfile.GetOption(OptionItem.pin_i_type) as ITypeResult<Quaneno.Bin.Core.Options.PinType>;

                bool ex1 = twowire is not null && twowire.Value == SwitchType.Enable;
                bool ex2 = pintype is not null && pintype.Value == Quaneno.Bin.Core.Options.PinType.Trim;

                int n = 32;
                // Both conditions must hold for 14; a missing option counts as false.
                if (ex1 && ex2)
                    n = 14;

                return new GeneralResult(string.Format(" / {0}", n), n);
            }
        }
    }
}
