/*
 * Converts one source file, with every input and output setting carried by a single config object,
 * reporting success as a bool.
 */
using System;

namespace Quaneno.QCode.Compiler
{
    public interface IQcConvertMd2ToQmd
    {
        bool Convert(QcConvertMd2ToQmdConfig config);
    }
}
