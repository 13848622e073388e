namespace Quaneno.QSound.WSK
{
    /// <summary>
    /// Matches the Windows multimedia I/O and seek constants, so values must not change.
    /// </summary>
    public enum MMIO_Enum
    {
        MMIO_READ = 0x00000000, // open file for reading only 
        MMIO_WRITE = 0x00000001, // open file for writing only 
        MMIO_READWRITE = 0x00000002, // open file for reading and writing 

        MMIO_FINDCHUNK = 0x00000010, // used with mmioDescend, //jump into the chunk directly
        MMIO_FINDLIST = 0x00000040, // used with mmioDescend, //jump into the list directly
        /// <summary>
        /// Shares 0x20 with MMIO_CREATERIFF; the two belong to different calls.
        /// </summary>
        MMIO_FINDRIFF = 0x00000020, // used with mmioDescend, //jump into the riff directly

        MMIO_CREATERIFF = 0x00000020, // used with mmioCreateChunk, //create riff chunk
        /// <summary>
        /// Shares 0x40 with MMIO_FINDLIST.
        /// </summary>
        MMIO_CREATELIST = 0x00000040, // used with mmioCreateChunk, //create list
        MMIO_ALLOCBUF = 0x00010000,   // allocate buffer part of file handle
        MMIO_CREATE = 0x00001000,     // create new file (or truncate file)

        MMSYSERR_NOERROR = 0,      // no error
        SEEK_CUR = 1,
        SEEK_END = 2,
        /// <summary>
        /// SEEK_SET and MMSYSERR_NOERROR are both 0, as are MMIO_READ and SEEK_SET.
        /// </summary>
        SEEK_SET = 0
    }
}
