/*
 * Declares one check that reports problems in an NY7IoPinSetting through IErrorCollect.
 */
using Quaneno.QCode.Compiler.VALRATRA.IOPinMappings;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators
{
    internal interface IIoPinValidatorRule
    {
        void Apply(NY7IoPinSetting setting, IErrorCollect ec);
    }
}
