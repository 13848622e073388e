/*
 * Describes the QFDB writer, an FDB writer that uses the shared base and only sets its own
 * expected firmware version.
 */
using Quaneno.Core;
using Quaneno.USBClassLibrary;

namespace Quaneno.QWriter.Core
{
    class Writer_QFDBWriter : Writer_FDBWriterBase
    {
        public override int CurrentFirmwareVersion { get; } = QFDBWriter.CURRENT_FIRMWARE;
        internal Writer_QFDBWriter(IDevice device) : base(device)
        {
        }

    }
}
