/*
 * Formats an instruction as its name followed by its formatted operands, with no register names
 * and no definitions to prepend.
 */
using System.Text;

namespace Quaneno.Assembly.Disa.Outputs
{
    class InstTextConverter : IInstTextConverter
    {
        public string GetUsedDefinition()
        {
            return "";
        }

        public string SingleLineToText(IDisaDataImp data)
        {
            var sb = new StringBuilder();

            sb.Append(data.GetName());

            int[] args = data.GetParams();
            // Commas go only between operands, and each operand is preceded by a space: two
            // operands give "NAME a, b".
            for (int i = 0; i < args.Length; ++i)
            {
                if (i > 0)
                {
                    sb.Append(",");
                }
                sb.Append(" ");
                sb.Append(data.FormatParam(i));
            }
            return sb.ToString();
        }
    }
}
