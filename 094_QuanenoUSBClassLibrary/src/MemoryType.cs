/*
 * Memory space selector, 0 to 4, taken by IEmulator_Keil memory reads and writes.
 */
namespace Quaneno.USBClassLibrary
{
    public enum MemoryType
    {
        InternalProgram = 0,
        ExternalProgram = 1,
        InternalRam = 2,
        ExternalData = 3,
        EEPROM = 4
    }
}
