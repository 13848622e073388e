/*
 * A single rule applied to an NY45IoSetting, reporting into an error collector.
 */
using Quaneno.QCode.Compiler.NY45.IOPinMappings;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators.IoRules
{
    interface IIoValidatorRule
    {
        void Apply(NY45IoSetting setting, IErrorCollect ec);
    }
}
