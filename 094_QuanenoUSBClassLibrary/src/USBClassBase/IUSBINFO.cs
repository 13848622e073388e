/*
 * Read-only USB device info: text for the bulk write, bulk read, interrupt and control endpoints,
 * plus firmware and driver numbers.
 */
using System.Management;

namespace Quaneno.USBClassLibrary.USBClassBase
{
    internal interface IUSBINFO
    {
        string BulkWrite { get; }

        string BulkRead { get; }

        string Interrupt { get; }

        string Control { get; }

        int Firmware { get; }

        ulong Driver { get; }
    }
}
