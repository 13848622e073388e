/*
 * Checks a conversion against the target mask ROM and reports to a QcConvert message collector.
 */
using System;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY45.QcConverter
{
    interface IQcConvertValidateRule
    {
        void Validate(Compiler.QcConverter.IQcConvertMessageCollector ec,IMaskRom targetBody, System.IServiceProvider provider);
    }
}
