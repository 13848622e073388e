/*
 * Compares whether the bin file has the option at all (a non-null result) with the wanted flag.
 * Passing false makes the condition true only for missing options.
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.Core.RuleCondition
{
    internal class OnBinfileOptionExists : IRuleCondition
    {
        private readonly OptionItem _option;
        private readonly bool _exists;

        public OnBinfileOptionExists(OptionItem option,bool exists)
        {
            _option = option;
            _exists = exists;
        }
        public bool True(IGetOptionable target, IBinFileWarp binfile)
        {
            var exists = binfile.GetOption(_option) != null;
            return _exists == exists;
        }
    }
}
