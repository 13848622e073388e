/*
 * Reports an invalid-value error at the client option's location when a set client name fails
 * NyasmClientNameValidator; an unset option is skipped.
 */
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.Tools;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY6.Validators
{
    /// <summary>
    /// 使用者專案名稱
    /// </summary>
    class ClientRule : IOptionValidateRule
    {
        public void Validate(IErrorCollect ec, QCodeOption option)
        {
            if (!option.IsOptionSet(OptionId.Client)) return;

            // The message argument lists the characters \ / = " separated by single spaces.
            if (!NyasmClientNameValidator.Validate(option.Client))
                ec.Add(option.GetOptionLocation(OptionId.Client),
                    QCodeErrorId.OptionValueInvalid, string.Join(" ", "\\/=\"".Select(c => c.ToString()).ToArray()));
        }
    } 
}
