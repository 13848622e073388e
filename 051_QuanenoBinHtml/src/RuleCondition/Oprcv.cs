/*
 * Compares a recover-type option read from the bin file with an expected value, where the caller
 * chooses which option item to read; a missing option yields false.
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.RuleCondition
{
    internal class Oprcv : IRuleCondition
    {
        private readonly OptionItem _oprcv;
        private readonly Core.Options.RecoverType _recType;

        public Oprcv(OptionItem oprcv, Core.Options.RecoverType recType)
        {
            _oprcv = oprcv;
            _recType = recType;
        }

        public bool True(IGetOptionable target, IBinFileWrap binfile)
        {
            // The direct cast expects a Result of RecoverType, so a non-null result of another
            // type throws instead of giving false.
            Result<Core.Options.RecoverType> result = (Result<Core.Options.RecoverType>)binfile.GetOption(_oprcv);
            if (result == null)
            {
                return false;
            }

            return result.Value == _recType;
        }
    }
}
