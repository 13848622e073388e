using Quaneno.QCode.Compiler.IxbeZo.IOPinMappings;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Validators
{
    /// <summary>
    /// One IO rule applied to the IxbeZo IO setting.
    /// </summary>
    internal interface IIoValidatorRule
    {
        void Apply(IxbeZoIoSetting setting, IErrorCollect ec, IServiceProvider provider);
    }
}
