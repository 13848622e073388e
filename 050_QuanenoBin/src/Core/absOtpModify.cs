/*
 * Base for OTP modifiers: the constructor stores the bin file and each subclass implements Execute
 * to fill OtpBuffer. Subclasses read Id, Revision and Config inside Execute, so these must be set
 * first.
 */
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.Bin.Core
{
    internal abstract class absOtpModify
    {
        protected internal OtpId Id { protected get; set; }
        protected internal ChipRevision Revision { protected get; set; }
        protected IBinFile BinFile { get; }

        /// <summary>
        /// Null when the bin file does not implement IOtpBinFile.
        /// </summary>
        protected IOtpBinFile OtpBinFile
        {
            get
            {
                return BinFile as IOtpBinFile;
            }
        }

        protected absOtpModify(IBinFile binFile)
        {
            BinFile = binFile;
        }

        internal abstract void Execute();
        internal ByteBuffer OtpBuffer { get; set; }
        protected internal IConfigData Config { protected get; set; }

        protected internal Dictionary<string, byte[]> OtherConfigBlockData { protected get; set; }
    }
}
