/*
 * Reads one or more option items from a target and joins them into one result. No items gives "0"
 * with value 0, and one item passes that item's result through unchanged, even when it is null.
 * Several items give a MultiResult whose text is every item's text joined with no separator.
 */
using System.Collections.Generic;
using System.Text;
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.Core.OptionFields
{
    internal class AnyPinOption : AbstractOptionField
    {
        private readonly OptionItem[] _optionItems;

        public AnyPinOption(string name, params OptionItem[] options) : base(name)
        {
            _optionItems = options;
        }

        public AnyPinOption(params OptionItem[] options) : this("",options)
        {
            
        }


        public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            if (_optionItems.Length == 0)
            {
                return new GeneralResult("0", 0);
            }

            if (_optionItems.Length == 1)
            {
                return target.GetOption(_optionItems[0]);
            }

            var sb = new StringBuilder();
            var results = new List<IResult>();

            foreach (var pin in _optionItems)
            {
                var result = target.GetOption(pin);
                // One missing item makes the whole field null, so no partial text is shown.
                if (result == null)
                {
                    return null;
                }
                results.Add(result);
                sb.Append(result.GetText());
            }

            return new MultiResult(sb.ToString(),results.ToArray());
        }
    }
}
