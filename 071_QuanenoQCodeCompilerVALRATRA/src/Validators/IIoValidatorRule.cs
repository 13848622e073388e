/*
 * Declares one check that reports problems in an NY7IoSetting through IErrorCollect.
 */
using Quaneno.QCode.Compiler.VALRATRA.IOPinMappings;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators
{
    internal interface IIoValidatorRule
    {
        void Apply(NY7IoSetting setting, IErrorCollect ec);
    }
}
