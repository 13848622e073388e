/*
 * One rule that checks a single NY6 pin setting and reports into the error collector.
 */
using Quaneno.QCode.Compiler.NY6.IOPinMappings;

namespace Quaneno.QCode.Compiler.NY6.Validators {
    interface IIoPinValidatorRule {
        void Apply(NY6IoPinSetting setting, IErrorCollect ec);
    }
}
