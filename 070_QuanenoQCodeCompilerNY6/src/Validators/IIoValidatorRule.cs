/*
 * One rule that checks a whole NY6 IO setting and reports into the error collector.
 */
using Quaneno.QCode.Compiler.NY6.IOPinMappings;

namespace Quaneno.QCode.Compiler.NY6.Validators {
    interface IIoValidatorRule {
        void Apply(NY6IoSetting setting, IErrorCollect ec);
    }
}
