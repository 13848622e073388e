namespace Miviria.ValneBex.Device
{
    /// <summary>
    /// The memories of the chip the debugger reads. Ram and Rom are the memory pad's type list in
    /// its order (SRAM 0, ROM 1); Register and SYSTEM are the register dump that the register pads
    /// read.
    /// </summary>
    public enum MemoryTypes
    {
        Ram = 0,
        Rom = 1,
        Register = 2,
        SYSTEM = 3,
    }
}
