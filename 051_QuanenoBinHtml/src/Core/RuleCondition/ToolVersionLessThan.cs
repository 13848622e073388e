/*
 * True when the bin file's tool version string parses as a number below the threshold; a version
 * that cannot be parsed gives false. The answer is cached after the first call.
 */
namespace Quaneno.Bin.Html.Core.RuleCondition
{
    internal class ToolVersionLessThan : IRuleCondition
    {
        private readonly double _version;
        private bool? result;

        public ToolVersionLessThan(double version)
        {
            _version = version;
        }

        public bool True(IGetOptionable target, IBinFileWarp binfile)
        {
            if (!result.HasValue)
            {
                result = Evaluate(target, binfile);
            }
            return result.Value;
        }

        private bool Evaluate(IGetOptionable target, IBinFileWarp binfile)
        {
            double version;
            if (!double.TryParse(binfile.ToolVersion, out version))
            {
                return false;
            }
            // For example, version 1.5 against a threshold of 2.0 gives true, while 2.0 gives
            // false because being equal is not less.
            if (version >= _version)
            {
                return false;
            }
            return true;
        }
    }
}
