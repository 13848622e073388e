/*
 * Reports each package-test option the program sets as temporarily disabled.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.Util;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY6.Validators
{
    internal class TempDisablePackageTestValidateRule : IOptionValidateRule
    {
        public void Validate(IErrorCollect ec, QCodeOption option)
        {
            OptionId[] disabledOptions = new OptionId[]
            {
                OptionId.PackageTest, OptionId.PackageTestPin, OptionId.PackageTestMode
            };
            // Each set option gets its own error at its own location, with its QC text as the
            // argument; unset options add nothing.
            foreach (var disabled in disabledOptions.Where((OptionId o) => option.IsOptionSet(o)))
            {
                ec.Add(option.GetOptionLocation(disabled), QCodeErrorId.OptionTempDisabled, new object[]
                {
                    disabled.QcText()
                });
            }
        }
    }
}
