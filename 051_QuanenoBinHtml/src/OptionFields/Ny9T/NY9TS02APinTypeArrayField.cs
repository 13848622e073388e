/*
 * Summarises a pin-type array option as a key count followed by the pins in parentheses, such as
 * "2 keys (X, Y)". A missing option, or one that is not a pin-type array, gives null.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.OptionFields.Ny9T
{
    internal class NY9TS02APinTypeArrayField : AbstractOptionField
    {
        private readonly OptionItem _option;

        public NY9TS02APinTypeArrayField(OptionItem option)
        {
            _option = option;
        }

        public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
        {
            var opt = target.GetOption(_option);
            if (opt == null) return null;
            var typeResult = opt as ITypeResult<PinType[]>;
            if (typeResult == null) return null;
            var builder = new System.Text.StringBuilder();
            builder.Append(NumberToString(typeResult.Value.Length));
            // An empty array gives just "N/A", with no parentheses.
            if (typeResult.Value.Length > 0)
            {
                builder.Append(" (");
                foreach (var pinType in typeResult.Value)
                {
                    builder.AppendFormat("{0}, ", pinType);
                }
                // Strips the last ", " before the list is closed.
                builder.Remove(builder.Length - 2, 2);
                builder.Append(")");
            }
            return new ChangeTextResult(builder.ToString(), opt);
        }

        /// <summary>
        /// Maps 0 to "N/A", 1 to "1 key" and any other n to "n keys".
        /// </summary>
        private string NumberToString(int n)
        {
            if (n == 0) return "N/A";
            if (n == 1) return "1 key";
            return string.Format("{0} keys", n);
        }
    }
}
