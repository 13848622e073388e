/*
 * Maps an error code, with optional quote strings, to description text; the one-argument form
 * passes a quote array holding a single empty string.
 */
using System;

namespace Quaneno.Md2FileConverter
{
    class Md2ConverterErrorCodeDescriptor
    {
        public static String GetDescription(Md2ConverterErrorCodes errorCode)
        {
            return GetDescription(errorCode, new string[] { string.Empty });
        }

        #region GetDescription(errorCode, params string[] quote)
        public static string GetDescription(Md2ConverterErrorCodes errorCode, params string[] quote)
        {
            return string.Empty;
        }
        #endregion
    }
}
