/*
 * Decides, through the given services, whether Qio must be converted to Vio.
 */
using System;
namespace Quaneno.QCode.Compiler.NY45.QcConverter.Services
{
    interface IConvertQioService
    {
        bool NeedConvertQioToVio(System.IServiceProvider provider);
    }
}
