/*
 * Stands in for hardware that could not be matched: it wraps no device and expects firmware
 * version -1.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.USBClassLibrary;

namespace Quaneno.QWriter.Core
{
    class Writer_UnknownDevice : AbstractWriter_Device
    {
        public Writer_UnknownDevice() : base(null)
        {

        }
        public override int CurrentFirmwareVersion => -1;

    }
}
