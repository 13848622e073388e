/*
 * Shows a pin's trigger range, picking the range option and the function option through three
 * lookup tables keyed by the mode given at construction. The function text comes from
 * Int_Trig_Mode, or from the mode's sensing option when that is missing. MResult keeps the display
 * text plus the pin name and both source results for raw output. A non-pin target, or a missing
 * range or function option, gives null.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.Bin.Html.OptionFields.Section
{
    internal class TriggerRangeField : AbstractOptionField
    {
        private readonly int _mode;
        /// <summary>
        /// Modes 0 and 1 are the only keys in all three tables, so any other mode throws
        /// KeyNotFoundException on lookup.
        /// </summary>
        private readonly Dictionary<int, OptionItem> _rangeModeMap = new Dictionary<int, OptionItem>
                                                              {
                                                                  { 0, OptionItem.TSENS_T_Mode_Range },
                                                                  { 1, OptionItem.TSENS_ST_Mode_Range },
                                                              };
        /// <summary>
        /// Both modes map to the same trigger option; the mode only changes the fallback in the
        /// next table.
        /// </summary>
        private readonly Dictionary<int, OptionItem> _trigFuncModeMap = new Dictionary<int, OptionItem>
                                                             {
                                                                  { 0, OptionItem.Int_Trig_Mode },
                                                                  { 1, OptionItem.Int_Trig_Mode },
                                                             };
        private readonly Dictionary<int, OptionItem> _qSfuncModeMap = new Dictionary<int, OptionItem>
                                                             {
                                                                  { 0, OptionItem.ISENS_QTouch_Mode },
                                                                  { 1, OptionItem.ISENS_S8t_Mode },
                                                             };

        public TriggerRangeField(int mode)
        {
            _mode = mode;
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            var pin = target as IPinWarp;
            if (pin == null) return null;
            var rangeRresult = pin.GetOption(_rangeModeMap[_mode]);
            if (rangeRresult == null) return null;
            var range = rangeRresult.GetValue();

            var funcRresult = pin.GetOption(_trigFuncModeMap[_mode]);
            if (funcRresult == null) funcRresult = pin.GetOption(_qSfuncModeMap[_mode]);
            if (funcRresult == null) return null;

            string text;
            // A range of -1 shows "[ N/A ]"; otherwise range + 1 is shown, so a stored 4 reads
            // "Sentence 1 to 5".
            if (range == -1)
                text = "[ N/A ]";
            else
                text = string.Format("[ {0} ]  -  Sentence 1 to {1}", funcRresult.GetText(),
                                              range + 1);

            return new MResult(text, pin.GetName(), rangeRresult, funcRresult);
        }

        /// <summary>
        /// GetValue always returns 0, and GetRawText joins the pin name and both raw texts with
        /// commas as "name,raw1,raw2".
        /// </summary>
        private class MResult : IResult
        {
            private readonly string _text;
            private readonly string _pinName;
            private readonly IResult _r1;
            private readonly IResult _r2;

            public MResult(string text, string pinName, IResult r1, IResult r2)
            {
                _text = text;
                _pinName = pinName;
                _r1 = r1;
                _r2 = r2;
            }

            public string GetText()
            {
                return _text;
            }

            public int GetValue()
            {
                return 0;
            }


            public string GetRawText()
            {
                return string.Format("{0},{1},{2}", _pinName, _r1.GetRawText(), _r2.GetRawText());
            }
        }
    }
}
