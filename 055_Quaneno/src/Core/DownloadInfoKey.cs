/*
 * Holds the string constants used as lookup keys. Every value but one is identical to its
 * constant's name. Being const, the values are compiled into each caller, so changing one needs
 * the code that uses it rebuilt too.
 */
namespace Quaneno.Core
{
    public static class DownloadInfoKey
    {
        public const string TRIM_COMMAND_BIT            = "TRIM_COMMAND_BIT";
        public const string ILRC_TRIM_TYPE              = "ILRC_TRIM_TYPE";
        public const string VHRC_TRIM                   = "VHRC_TRIM";
        public const string IHRC_TRIM                   = "IHRC_TRIM";
        public const string ILRC_TRIM                   = "ILRC_TRIM";
        public const string CP_PASS                     = "CP_PASS";
        public const string WRITER_Enter_Mode           = "WRITER_Enter_Mode";
        public const string WRITER_Program_Mode         = "WRITER_Program_Mode";
        public const string MTPFR_type                  = "MTPFR_type";
        public const string MTPFR                       = "MTPFR";
        public const string MTPFR_number                = "MTPFR_number";
        public const string MTP_Parameter1              = "MTP_Parameter1";
        public const string MTP_Parameter2              = "MTP_Parameter2";
        public const string MTP_Parameter3              = "MTP_Parameter3";
        public const string IHRC_Special                = "IHRC_Special";
        public const string ILRC_Special                = "ILRC_Special";
        public const string IVRC_Special                = "IVRC_Special";
        /// <summary>
        /// This value differs from its name because it ends in _setting, so code matching a key
        /// must use the value and not nameof(Program_High_Voltage).
        /// </summary>
        public const string Program_High_Voltage        = "Program_High_Voltage_setting";
        public const string MTP_CP_Type                 = "MTP_CP_Type";
    }
}
