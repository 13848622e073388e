/*
 * Holds when the tool version recorded in the bin file is lower than a major.minor pair. The first
 * digits-dot-digits match in the version string is parsed and compared major first, then minor;
 * the answer is cached after the first call.
 */
using System.Text.RegularExpressions;
using Quaneno.Bin.Core;
using System.Globalization;

namespace Quaneno.Bin.Html.RuleCondition
{
    internal class ToolVersionLessThan : AbstractRuleCondition
    {
        private readonly int main_version;
        private readonly int minor_version;
        private bool? result;


        private Regex re = new Regex(@"(\d+)\.(\d+)");

        public ToolVersionLessThan(int main_version, int minor_version)
        {
            this.minor_version = minor_version;
            this.main_version = main_version;
        }

        public override bool True(IGetOptionable target, IBinFileWrap binfile)
        {
            if(!result.HasValue)
            {
                result = Evaluate(binfile);
            }
            return result.Value;
        }

        private bool Evaluate(IBinFileWrap binfile)
        {
            Match m = re.Match(binfile.ToolVersion);
            // A version string without such a pattern counts as not lower.
            if (!m.Success)
            {
                return false;
            }

            int major = int.Parse(m.Groups[1].Value, new CultureInfo("en-US"));
            int minor = int.Parse(m.Groups[2].Value, new CultureInfo("en-US"));

            // Example with a limit of 2.5: version 3.0 gives false here, 1.9 gives true, 2.4 falls
            // through to the minor check and gives true, and 2.5 gives false.
            if(major>this.main_version)
            {
                return false;
            }
            else if(major<this.main_version)
            {
                return true;
            }

            if(minor<this.minor_version)
            {
                return true;
            }
            return false;
        }
    }
}
