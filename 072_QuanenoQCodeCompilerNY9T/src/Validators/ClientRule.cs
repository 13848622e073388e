/*
 * Reports an error at the client option's location when a client name is set and the name
 * validator rejects it.
 */
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.Tools;
namespace Quaneno.QCode.Compiler.NY9T.Validators
{
    internal class ClientRule : IOptionValidateRule
    {
        public void Validate(IErrorCollect ec, QCodeOption option)
        {
            if(!option.IsOptionSet(OptionId.Client))
                return ;
            if (NyasmClientNameValidator.Validate(option.Client))
                return ;
            // The message argument lists backslash, slash, equals and double quote, separated by
            // spaces.
            ec.Add(option.Locations[OptionId.Client],
                QCodeErrorId.NoteClientInvaild,
                string.Join(" ",Enumerable.Select("\\/=\"",v=>v.ToString())));
        }
    }
}
