/*
 * Shows the source frequency in place of the play-speed selection. The field swaps the target for
 * a wrapper before calling the wrapped field. When that field reads play_speed_sel, it gets a
 * Result holding the frequency as value and text, with the original selection kept only as hex raw
 * text.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.OptionFields;

namespace Quaneno.Bin.Html.Rules.Ny3
{
    using static Quaneno.Bin.Core.Options.StepTableType;
    using static OptionItem;

    /// <summary>
    /// Hide Play Speeds option
    /// to prevent PlaySpeeds rule effect this rule
    /// </summary>
    class Ny3PlaySpeedAsFrequencyRule : AbstractRule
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
                // Wrapping must happen before the base call, since the base field reads options
                // through the target it is given.
                target = new HidePlaySpeedOption(target, binfile);
                return base.GetOption(target, binfile);
            }
        }

        class Result : ITypeResult<int>
        {
            private readonly int _rawValue;

            public Result(int value, int rawValue)
            {
                _rawValue = rawValue;
                Value = value;
            }

            public string GetText()
            {
                return string.Format("{0}", Value);
            }

            public int GetValue()
            {
                return Value;
            }

            public string GetRawText()
            {
                // Raw text is lowercase hex, so a raw value of 26 prints "1a".
                return string.Format("{0:x}", _rawValue);
            }

            public int Value { get; private set; }
        }
        class HidePlaySpeedOption : IGetOptionable
        {
            private readonly IGetOptionable _other;
            private readonly IBinFileWrap _binfile;

            public HidePlaySpeedOption(IGetOptionable other, IBinFileWrap binfile)
            {
                _other = other;
                _binfile = binfile;
            }
            public IResult GetOption(OptionItem option)
            {
                if (option == OptionItem.play_speed_sel)
                {
                    // Example: a 16000 source frequency with selection 3 gives text "16000" and
                    // raw text "3". With no selection, the raw value also uses the frequency. The
                    // cast throws if the selection is not an ITypeResult<int>.
                    int freq_value = (int)_binfile.SourceFrequecny;
                    int ext_freq_value = freq_value;

                    var ret = _other.GetOption(OptionItem.play_speed_sel);
                    if (ret is not null)
                        ext_freq_value = ((ITypeResult<int>)ret).Value;

                    return new Result(freq_value, ext_freq_value);
                }
                else
                    return _other.GetOption(option);
            }

            public IResult GetExtOption(ExtOptionItem option)
            {
                // Extended options are never passed through; the wrapper always answers null.
                return null;
            }
        }
    }
}
