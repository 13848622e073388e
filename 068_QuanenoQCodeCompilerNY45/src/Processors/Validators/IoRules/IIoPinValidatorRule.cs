/*
 * A single rule applied to an NY45IoPinSetting, reporting into an error collector.
 */
using Quaneno.QCode.Compiler.NY45.IOPinMappings;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators.IoRules
{
    interface IIoPinValidatorRule
    {
        void Apply(NY45IoPinSetting setting, IErrorCollect ec);
    }
}
