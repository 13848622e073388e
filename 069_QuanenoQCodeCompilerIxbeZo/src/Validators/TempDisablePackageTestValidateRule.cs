/*
 * Adds an OptionNotSupported warning at each package read mode option that is set, one per option,
 * and nothing when none is set.
 */
using Quaneno.QCode.Compiler.IxbeZo.Model;
using System.Linq;

namespace Quaneno.QCode.Compiler.IxbeZo.Validators
{
    class TempDisablePackageTestValidateRule : IOptionValidateRule
    {
        public void Validate(IErrorCollect ec, QCodeOption option)
        {
            foreach (var id in new[] { OptionId.QOP_PACKAGE_READ_MODE, OptionId.QOP_INPUT_PACKAGE_READ_MODE, OptionId.QOP_OUTPUT_PACKAGE_READ_MODE }.Where(o => option.IsOptionSet(o)))
            {
                ec.Add(option.GetOptionLocation(id), QCodeErrorId.OptionNotSupported_W, id.QcText());
            }
        }
    }
}
