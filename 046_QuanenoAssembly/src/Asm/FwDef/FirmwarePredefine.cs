using System.Collections.Generic;
using Quaneno.Assembly.Asm.FwDef;
using Quaneno.Configure;

namespace Quaneno.Assembly.Asm
{
    /// <summary>
    /// Turns the options of a configuration block file (.cb) into the constants that firmware
    /// sources use (the names of the chip's .def file), for the chip families that have them.
    /// </summary>
    public static class FirmwarePredefine
    {
        /// <summary>
        /// Returns null when the file cannot be read or its chip family has no firmware constants.
        /// </summary>
        public static List<KeyValuePair<string, int>> FromCbFile(string cbFileName)
        {
            var result = ConfigureFileManager.Read(cbFileName);
            if (!result.IsReadOk || result.ConfigureFile == null)
            {
                return null;
            }

            // Each family's builder gives null for a mask ROM of another family.
            var file = result.ConfigureFile;
            return FirmwarePredefineNY4Q.CreateNY4QOptionDefine(file)
                   ?? FirmwarePredefineNY5Q.CreateNY5QOptionDefine(file)
                   ?? FirmwarePredefineNY6.CreateNY6OptionDefine(file)
                   ?? FirmwarePredefineVALRATRA.CreateNY7OptionDefine(file);
        }
    }
}
