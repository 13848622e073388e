/*
 * Checks one I/O pin setting, reporting problems through the error collector.
 */
using Quaneno.QCode.Compiler.NY9T.IOPinMappings;

namespace Quaneno.QCode.Compiler.NY9T.Validators
{
    interface IIoPinValidatorRule
    {
        void Apply(NY9TIoPinSetting setting, IErrorCollect ec);
    }
}
