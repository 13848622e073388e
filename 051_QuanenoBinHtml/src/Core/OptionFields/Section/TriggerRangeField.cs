/*
 * Describes a pin's trigger range for one mode, set at construction as 0 or 1, as text like "[
 * func ]  -  Sentence 1 to N". The mode selects the option keys from three lookup tables. A
 * trigger-function result is preferred, with the Q-Speech function as the fallback. A nested
 * result type keeps both source results, so its raw text can carry the pin name alongside their
 * raw texts.
 */
namespace Quaneno.Bin.Html.Core.OptionFields.Section
{
    using System.Collections.Generic;

    using Quaneno.Bin.Core;
    using Quaneno.Bin.Html.Core.RuleCondition;

    internal class TriggerRangeField : AbstractOptionField
    {
        /// <summary>
        /// The mode is used as a dictionary key, so any mode other than 0 or 1 throws
        /// KeyNotFoundException on lookup.
        /// </summary>
        private readonly int _mode;
        private readonly Dictionary<int, OptionItem> _rangeModeMap = new Dictionary<int, OptionItem>
        {
            { 0, OptionItem.PhaseRangeMode0 },
            { 1, OptionItem.PhaseRangeMode1 }
        };

        private readonly Dictionary<int, OptionItem> _trigFuncModeMap = new Dictionary<int, OptionItem>
        {
            { 0, OptionItem.TriggerFunction0 },
            { 1, OptionItem.TriggerFunction0 }
        };

        private readonly Dictionary<int, OptionItem> _qSfuncModeMap = new Dictionary<int, OptionItem>
        {
            { 0, OptionItem.QSpeechFunc0 },
            { 1, OptionItem.QSpeechFunc1 }
        };

        public TriggerRangeField(int mode)
        {
            this._mode = mode;
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            // Only pin targets qualify; any other target, or a missing range or function option,
            // yields null.
            IPinWarp pin = target as IPinWarp;
            if (pin == null)
                return null;

            IResult rangeResult = pin.GetOption(this._rangeModeMap[this._mode]);
            if (rangeResult == null)
                return null;
            int rangeValue = rangeResult.GetValue();

            IResult trigSFuncResult = pin.GetOption(this._trigFuncModeMap[this._mode]);
            if (trigSFuncResult == null)
                trigSFuncResult = pin.GetOption(this._qSfuncModeMap[this._mode]);
            if (trigSFuncResult == null)
                return null;

            string text;
            // A range value of -1 shows "[ N/A ]". Otherwise the upper sentence displayed is the
            // value plus 1, so 9 shows as "Sentence 1 to 10".
            if (rangeValue == -1)
                text = "[ N/A ]";
            else
                text = string.Format("[ {0} ]  -  Sentence 1 to {1}", trigSFuncResult.GetText(), rangeValue + 1);

            return new MResult(text, pin.GetName(), rangeResult, trigSFuncResult);
        }

        private class MResult : IResult
        {
            private readonly string _text;
            private readonly string _pinName;
            private readonly IResult _r1;
            private readonly IResult _r2;

            public MResult(string text, string pinName, IResult r1, IResult r2)
            {
                this._text = text;
                this._pinName = pinName;
                this._r1 = r1;
                this._r2 = r2;
            }

            public string GetText()
            {
                return this._text;
            }

            public int GetValue()
            {
                return 0;
            }

            /// <summary>
            /// Raw text joins the pin name and both raw texts with commas, while GetValue returns
            /// 0.
            /// </summary>
            public string GetRawText()
            {
                return string.Format("{0},{1},{2}", this._pinName, this._r1.GetRawText(), this._r2.GetRawText());
            }
        }
    }
}
