/*
 * Collects the REG_PNIPU_MODE option from every bin-file pin that has one and joins them as
 * "pin:text" pairs separated by " / ". PinResult pairs each pin type with its option during the
 * collection loop, and MyResult keeps the joined text while combining the per-pin results. When no
 * pin carries the option the field gives null.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Util;
using System.Collections.Generic;
using System.Text;

namespace Quaneno.Bin.Html.OptionFields.Ny9T
{
    internal class Ny9TFactorB : AbstractOptionField
    {
        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            var pinResults = new List<PinResult>();
            foreach (var pin in binfile.GetPins())
            {
                var result = pin.GetOption(OptionItem.REG_PNIPU_MODE) as ITypeResult<TimesType>;
                if (result == null) continue;
                pinResults.Add(new PinResult(pin.GetPinType(), result));
            }

            if (pinResults.Count == 0)
                return null;
            var builder = new StringBuilder();
            var results = new List<IResult>();
            foreach (var item in pinResults)
            {
                builder.AppendFormat(" / {0}:{1}", item.Pin.GetDescription(), item.Result.GetText());
                results.Add(item.Result);
            }
            // Each pair was prefixed with " / ", so skipping the first three characters leaves
            // "A:t1 / B:t2"; the count check above keeps the string at least that long.
            return new MyResult(builder.ToString(3, builder.Length - 3), results);
        }

        /// <summary>
        /// GetValue always returns 0; only the text and the combined results carry information.
        /// </summary>
        private class MyResult : CombineResult
        {
            private string _text;

            public MyResult(string text, List<IResult> results) : base(results.ToArray())
            {
                _text = text;
            }

            public override string GetText()
            {
                return _text;
            }

            public override int GetValue()
            {
                return 0;
            }
        }

        /// <summary>
        /// Plain pair holder, written in the collection loop and read once in the join loop.
        /// </summary>
        private class PinResult
        {
            public PinType Pin;
            public ITypeResult<TimesType> Result;

            public PinResult(PinType pin, ITypeResult<TimesType> result)
            {
                Pin = pin;
                Result = result;
            }
        }
    }
}
