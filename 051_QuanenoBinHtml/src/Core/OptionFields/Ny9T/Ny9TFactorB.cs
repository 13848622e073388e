/*
 * Collects the FactorB setting of every pin that has one and joins them as "pinDescription:text"
 * pairs separated by " / ". Pins whose FactorB result is missing or not a TimesType result are
 * skipped, and if none remain the field is null. The combined result reports the joined text and a
 * value of 0.
 */
namespace Quaneno.Bin.Html.Core.OptionFields.Ny9T
{
    using System.Collections.Generic;
    using System.Text;

    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;
    using Quaneno.Util;

    internal class Ny9TFactorB : AbstractOptionField
    {
        /// <summary>
        /// Pairs a pin's type with its FactorB result so the pin description can be looked up after
        /// the scan.
        /// </summary>
        private class PinResult
        {
            public PinType Pin;
            public ITypeResult<TimesType> Result;

            public PinResult(PinType pin, ITypeResult<TimesType> result)
            {
                this.Pin = pin;
                this.Result = result;
            }
        }

        private class MyResult : CombineResult
        {
            private string _text;
            public MyResult(string text, List<IResult> results)
                : base(results.ToArray())
            {
                this._text = text;
            }

            public override string GetText()
            {
                return this._text;
            }

            public override int GetValue()
            {
                return 0;
            }
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            List<PinResult> factorBList = new List<PinResult>();
            foreach (IPinWarp pin in binfile.GetPins())
            {
                ITypeResult<TimesType> result = pin.GetOption(OptionItem.FactorB) as ITypeResult<TimesType>;
                if (result != null)
                    factorBList.Add(new PinResult(pin.GetPinType(), result));
            }
            if (factorBList.Count == 0)
                return null;

            StringBuilder text = new StringBuilder();
            List<IResult> resultList = new List<IResult>();
            foreach (PinResult info in factorBList)
            {
                text.AppendFormat(" / {0}:{1}", info.Pin.GetDescription(), info.Result.GetText());
                resultList.Add(info.Result);
            }

            // Every pair was prefixed with " / ", so dropping the first three characters leaves,
            // for two pins, "A:x / B:y".
            return new MyResult(text.ToString(3, text.Length - 3), resultList);
        }
    }
}
