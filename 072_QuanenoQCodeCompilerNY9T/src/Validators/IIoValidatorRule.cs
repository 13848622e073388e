/*
 * Checks one I/O setting, reporting problems through the error collector.
 */
using Quaneno.QCode.Compiler.NY9T.IOPinMappings;

namespace Quaneno.QCode.Compiler.NY9T.Validators
{
    interface IIoValidatorRule
    {
        void Apply(NY9TIoSetting setting, IErrorCollect ec);
    }
}
