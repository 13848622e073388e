/*
 * Validates the program, reporting errors to the collector and using services from the provider.
 */
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Validators
{
    internal interface IIxbeZoValidator
    {
        void Validate(IErrorCollect ec, IServiceProvider provider);
    }
}
