/*
 * Defines three enums: source file kinds, symbol kinds, and result codes, where Success is 0 and
 * the codes after it take the values 1 to 3 in order.
 */
using System;

namespace Quaneno.QFile.NyasmFile
{
    public enum NyasmDbgSourceFileType
    {
        FT_PROGRAM,
        FT_RESOURCE,
    }

    public enum NyasmDbgSymbolType
    {
        ST_UNKNOWN,
        ST_LABEL,
        ST_CONSTANT,
        ST_VARIABLE,
    }

    public enum NyasmDbgErrorCode
    {
        Success = 0,
        Exception,
        FormatIsNewerThanReader,
        FormatInvalid,
    }
}
