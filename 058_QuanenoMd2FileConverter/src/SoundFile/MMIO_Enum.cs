/*
 * Constants matching the Windows multimedia file I/O flags and seek origins.
 */
namespace Quaneno.Md2FileConverter.SoundFile
{
    enum MMIO_Enum
    {
        MMIO_READ = 0x00000000,
        MMIO_WRITE = 0x00000001,
        MMIO_READWRITE = 0x00000002,
        MMIO_FINDCHUNK = 0x00000010,
        MMIO_FINDLIST = 0x00000040,
        /// <summary>
        /// FINDRIFF/CREATERIFF and FINDLIST/CREATELIST share values, so mapping a value back to a
        /// name is ambiguous.
        /// </summary>
        MMIO_FINDRIFF = 0x00000020,
        MMIO_CREATERIFF = 0x00000020,
        MMIO_CREATELIST = 0x00000040,
        MMIO_ALLOCBUF = 0x00010000,
        MMIO_CREATE = 0x00001000,
        MMSYSERR_NOERROR = 0,
        SEEK_CUR = 1,
        SEEK_END = 2,
        SEEK_SET = 0
    }
}
