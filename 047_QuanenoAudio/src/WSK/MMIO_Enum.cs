/*
 * Numeric flags of the Windows multimedia file I/O API and C seek origins, gathered in one enum,
 * so several names share a value.
 */
#region


#endregion

namespace Quaneno.Audio.WSK
{
    public enum MMIO_Enum
    {
        MMIO_READ = 0,
        MMIO_WRITE = 1,
        MMIO_READWRITE = 2,
        MMIO_FINDCHUNK = 0x10,
        MMIO_FINDLIST = 0x40,
        MMIO_FINDRIFF = 0x20,
        MMIO_CREATERIFF = MMIO_FINDRIFF,
        MMIO_CREATELIST = MMIO_FINDLIST,
        MMIO_ALLOCBUF = 0x00010000,
        MMIO_CREATE = 0x00001000,
        /// <summary>
        /// MMIO_READ, MMSYSERR_NOERROR and SEEK_SET are all 0, just as MMIO_CREATERIFF equals
        /// MMIO_FINDRIFF, so ToString on such a value may print any of the matching names.
        /// </summary>
        MMSYSERR_NOERROR = 0,
        SEEK_CUR = 1,
        SEEK_END = 2,
        SEEK_SET = 0
    }
}
