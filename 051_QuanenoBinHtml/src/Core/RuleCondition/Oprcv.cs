/*
 * True when the bin file's recovery option equals the given recover type; the target is ignored.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Html.Core.RuleCondition
{
    internal class Oprcv : IRuleCondition
    {
        private readonly OptionItem _oprcv;
        private readonly RecoverType _recType;

        public Oprcv(OptionItem oprcv, RecoverType recType)
        {
            _oprcv = oprcv;
            _recType = recType;
        }

        public bool True(IGetOptionable target, IBinFileWarp binfile)
        {
            // Expects the option to be present as a Result<RecoverType>, because both the direct
            // cast and the Value access rely on it.
            var result = (Result<RecoverType>) binfile.GetOption(_oprcv);

            return result.Value == _recType;
        }
    }
}
