/*
 * Gets the option result for every item in a fixed list from one target and merges them into a
 * single result whose text is the texts run together.
 */
using System.Collections.Generic;
using System.Text;

namespace Quaneno.Bin.Html.OptionFields
{
    /**
     * 該類別用來排列n個option
     */

    internal class AnyPinOption : AbstractOptionField
    {
        private readonly Core.OptionItem[] _optionItems;
			

        public AnyPinOption(string name, params Core.OptionItem[] options) : base(name)
        {
            _optionItems = options;
        }

        public AnyPinOption(params Core.OptionItem[] options) : this("", options) { }

        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            // With no items the result is the text "0" with value 0.
            if (_optionItems.Length == 0)
                return new GeneralResult("0", 0);
            // A single item returns that item's own result unwrapped, not a MultiResult.
            if (_optionItems.Length == 1)
                return target.GetOption(_optionItems[0]);
            
            StringBuilder str = new StringBuilder();
            var result = new List<IResult>();
            foreach (Core.OptionItem option in _optionItems)
            {
                IResult res = target.GetOption(option);
                // If any item has no result, the whole field has none.
                if (res == null)
                    return null;
                result.Add(res);
                // Texts are joined with no separator; "A" and "B" give "AB".
                str.Append(res.GetText());
            }

            return new MultiResult(str.ToString(), result.ToArray());
        }
    }
}
