using System;
using System.Runtime.InteropServices;
using Quaneno.Util;

namespace Quaneno.Audio.WSK {
    /// <summary>
    /// 声音RIFF类
    /// </summary>
    public abstract class RiffFile : SoundFile {
        //lib function
        protected MMIO.MMCKINFO mmckInfoParent;
        /// <summary>
        /// Holds the chunk found by the last MMIODescend. MMIOAscent, and so MMIOClose, ascend out
        /// of whatever this holds.
        /// </summary>
        protected MMIO.MMCKINFO mmckSubChunkIn;
        /// <summary>
        /// IntPtr.Zero means no file is open. Every close path sets it back to zero.
        /// </summary>
        protected IntPtr hMmio = IntPtr.Zero;
        protected String FilePath;

        /// <summary>
        /// 验证文件格式
        /// </summary>
        protected abstract Boolean VerifyFormat();

        /// <summary>
        /// 读取数据块
        /// </summary>
        protected abstract Boolean ReadChunk();

        /// <summary>
        /// Open file
        /// </summary>
        /// <returns>
        /// If the file is opened, return True.
        /// </returns>
        protected Boolean MMIOOpen() {
            // The flag value is passed to mmioOpen as it stands. A zero handle is the only failure
            // signal checked.
            hMmio = MMIO.mmioOpen(FilePath, IntPtr.Zero, 0x00010000);
            if (hMmio == IntPtr.Zero) {
                CloseMMIO();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Descends into a chunk of a resource file
        /// </summary>
        /// <returns>
        /// If the function succeeds, return True.
        /// </returns>
        protected Boolean MMIODescend() {
            // present subChunk
            mmckSubChunkIn = new MMIO.MMCKINFO();
            // mmckInfoParent is passed as the parent, so the search stays inside that chunk. On
            // any error the handle is ascended and closed, so a false return leaves no file open.
            if (MMIO.mmioDescend(hMmio, ref mmckSubChunkIn, ref mmckInfoParent, MMIO.MMIO_FINDCHUNK) != MMIO.MMIOERR_NOERROR) {
                MMIOAscent();
                CloseMMIO();
                return false;
            }

            return true;
        }

        /// <summary>
        /// ends the chunk
        /// </summary>
        /// <returns>
        /// ascend Successful，Return True
        /// </returns>
        protected Boolean MMIOAscent() {
            // The mmioAscend result is not checked, so this returns true in every case.
            MMIO.mmioAscend(hMmio, ref mmckSubChunkIn, 0);

            return true;
        }

        /// <summary>
        /// Sets the current file pointer
        /// </summary>
        /// <param name="Offset">偏移量</param>
        /// <returns>
        /// SeekSuccessful，Return True
        /// </returns>
        protected Boolean MMIOSetSeek(int Offset) {
            // The offset is absolute from the start of the file (SEEK_SET). The seek result is
            // discarded and this always returns true.
            MMIO.mmioSeek(hMmio, Offset, MMIO.SEEK_SET);

            return true;
        }

        /// <summary>
        /// Gets the Current Seek
        /// </summary>
        /// <returns>
        /// - Return : Returns Current Seek
        /// </returns>
        protected int MMIOCurrentSeek() {
            // Seeking by zero from the current position leaves it unchanged and returns it.
            return MMIO.mmioSeek(hMmio, 0, MMIO.SEEK_CUR);
        }

        /// <summary>
        /// Reads data from the opened resource
        /// The mmioRead function reads from a file opened with the MMIO_READ or MMIO_READWRITE flag, beginning at the current file position, and continuing for a number of bytes equal to the count parameter
        /// </summary>
        /// <param name="Length">a read length</param>
        /// <returns>
        /// The data read, or null if fewer bytes than requested were read or the read failed.
        /// </returns>
        protected Byte[] MMIORead(int Length) {
            Byte[] bb = new Byte[Length];
            // Pinned so the buffer address stays fixed while winmm writes into it. The handle is
            // freed before the length check, so every path releases it.
            GCHandle h = GCHandle.Alloc(bb, GCHandleType.Pinned);
            IntPtr p = h.AddrOfPinnedObject();
            int r = MMIO.mmioRead(hMmio, p, Length);
            if (h.IsAllocated) {
                h.Free();
            }
            // A short read returns null just like a failed one. Callers get either exactly Length
            // bytes or null.
            if (r == -1 || r != Length) {
                return null;
            }

            return bb;
        }

        /// <summary>
        /// Writes to a resource file.
        /// </summary>
        /// <param name="Data">write data</param>
        protected void MMIOWrite(Byte[] Data) {
            // Pinned for the native write. The byte count mmioWrite returns is not checked.
            GCHandle h = GCHandle.Alloc(Data, GCHandleType.Pinned);
            IntPtr p = h.AddrOfPinnedObject();
            MMIO.mmioWrite(hMmio, p, Data.Length);
            if (h.IsAllocated) {
                h.Free();
            }
        }

        /// <summary>
        /// Mmio Ready.
        /// </summary>
        /// <returns>
        /// done， return true
        /// </returns>
        protected Boolean MMIOReady() {
            // Open first, then descend. Each step closes the handle itself on failure, so a false
            // return leaves nothing open.
            if (MMIOOpen()) {
                if (MMIODescend()) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Mmio Ready With special offset.
        /// </summary>
        /// <returns>
        /// done， return true
        /// </returns>
        protected Boolean MMIOReady(int offset) {
            if (MMIOOpen()) {
                // The seek must come before the descend so the chunk search starts at offset
                // rather than where the open left the file position.
                if (MMIOSetSeek(offset)) {
                    if (MMIODescend()) {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Closes a file opened.
        /// </summary>
        protected void MMIOClose() {
            // The current subchunk is ascended before the handle is closed.
            MMIOAscent();
            MMIO.mmioClose(hMmio, 0);
            hMmio = IntPtr.Zero;
        }

        //riff function
        /// <summary>
        /// Reads a cue point from the resource
        /// </summary>
        /// <param name="p">struct CUEPOINT</param>
        /// <returns>
        /// If the function succeeds, return True.
        /// </returns>
        protected Boolean ReadCuePoint(ref WaveMMIOFunction.CUEPOINT p) {
            // Whatever the caller passed in is discarded; the read fills a zeroed struct.
            p = new WaveMMIOFunction.CUEPOINT();
            // The read size is the marshalled struct size, so the struct layout must match the
            // on-disk record byte for byte.
            int size = Marshal.SizeOf(p);
            int r = WaveMMIOFunction.ReadCuePoint(hMmio, ref p, size);
            // Only -1 counts as failure here, so a short read still returns true, unlike MMIORead.
            // The same rule holds for the other Read and Write chunk methods.
            if (r == -1) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads wav format
        /// </summary>
        /// <param name="Format">struct Format</param>
        /// <returns>
        /// If the function succeeds, return True.
        /// </returns>
        protected Boolean ReadfmtChunk(ref WaveMMIOFunction.WAVEFORMATEX Format) {
            int size = Marshal.SizeOf(Format);
            int r = WaveMMIOFunction.ReadWaveFormat(hMmio, ref Format, size);
            if (r == -1) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// ReadMute Chunk
        /// </summary>
        /// <param name="Mute">Mute.</param>
        /// <returns>
        /// If the function succeeds, return True.
        /// </returns>
        protected Boolean ReadMuteChunk(ref WaveMMIOFunction.MUTECHUNK Mute) {
            int size = Marshal.SizeOf(Mute);
            int r = WaveMMIOFunction.ReadMuteChunk(hMmio, ref Mute, size);
            if (r == -1) {
                return false;
            }
       
            return true;
        }

        /// <summary>
        /// Read Section Chunk
        /// </summary>
        /// <param name="Section">Section</param>
        /// <returns>
        /// If the function succeeds, return True.
        /// </returns>
        protected Boolean ReadSectionChunk(ref WaveMMIOFunction.SECTION Section) {
            int size = Marshal.SizeOf(Section);
            int r = WaveMMIOFunction.ReadSectionChunk(hMmio, ref Section, size);
            if (r == -1) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Read Segment Chunk
        /// </summary>
        /// <param name="Segment">Segment</param>
        /// <returns>
        /// If the function succeeds, return True.
        /// </returns>
        protected Boolean ReadSegmentChunk(ref WaveMMIOFunction.SEGMENT Segment) {
            int size = Marshal.SizeOf(Segment);
            int r = WaveMMIOFunction.ReadSegmentChunk(hMmio, ref Segment, size);
            if (r == -1) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes wav format
        /// </summary>
        /// <param name="Format">Format</param>
        /// <returns>
        /// If the function succeeds, return True.
        /// </returns>
        protected Boolean WritefmtChunk(ref WaveMMIOFunction.WAVEFORMATEX Format) {
            int size = Marshal.SizeOf(Format);
            int r = WaveMMIOFunction.WriteWaveFormat(hMmio, ref Format, size);
            if (r == -1) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes cue point
        /// </summary>
        /// <param name="CuePoint">CuePoint</param>
        /// <returns>
        /// If the function succeeds, return True.
        /// </returns>
        protected Boolean WriteCuePoint(ref WaveMMIOFunction.CUEPOINT CuePoint) {
            int size = Marshal.SizeOf(CuePoint);
            // The mmioWrite result is ignored, so this returns true even when the write fails.
            WaveMMIOFunction.WriteCuePoint(hMmio, ref CuePoint, size); 
            return true;
        }

        /// <summary>
        /// Write Mute Chunk
        /// </summary>
        /// <param name="Mute">Mute</param>
        /// <returns>
        /// If the function succeeds, return True.
        /// </returns>
        protected Boolean WriteMuteChunk(ref WaveMMIOFunction.MUTECHUNK Mute) {
            int size = Marshal.SizeOf(Mute);
            int r = WaveMMIOFunction.WriteMuteChunk(hMmio, ref Mute, size);
            if (r == -1) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Write Section Chunk
        /// </summary>
        /// <param name="Section">Section</param>
        /// <returns>
        /// If the function succeeds, return True.
        /// </returns>
        protected Boolean WriteSectionChunk(ref WaveMMIOFunction.SECTION Section) {
            int size = Marshal.SizeOf(Section);
            int r = WaveMMIOFunction.WriteSectionChunk(hMmio, ref Section, size);
            if (r == -1) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Write Segment Chunk
        /// </summary>
        /// <param name="Segment">Segment</param>
        /// <returns>
        /// If the function succeeds, return True.
        /// </returns>
        protected Boolean WriteSegmentChunk(ref WaveMMIOFunction.SEGMENT Segment) {
            int size = Marshal.SizeOf(Segment);
            int r = WaveMMIOFunction.WriteSegmentChunk(hMmio, ref Segment, size);
            if (r == -1) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// File Exceptions
        /// </summary>
        /// <param name="Type">file ExceptionType.</param>
        protected void FileExceptions(FileExceptionType Type) {
            // The handle is closed before throwing, so no file stays open after a format fault.
            // This always throws and never returns.
            CloseMMIO();
            throw ExceptionFactory.FileExceptions(Type);
        }

        //read & write
        /// <summary>
        /// Open file
        /// </summary>
        /// <param name="fileName">file name</param>
        /// <returns>
        /// If the function succeeds, return True.
        /// </returns>
        public override Boolean Open(String fileName) {
            FilePath = fileName;
            // The handle opened here stays open for base.Open, which runs Read and so VerifyFormat
            // and ReadChunk on it.
            if (!MMIOOpen()) {
                return false;
            }

            try {
                return base.Open(fileName);
            } catch (FaultException<String> ex) {
                // Only the fault code is carried over. The new exception starts its own stack
                // trace.
                throw new FaultException<String>(ex.Code);
            }
        }

        /// <summary>
        /// Verify file format and read data
        /// </summary>
        /// <returns>
        /// If the function succeeds, return True.
        /// </returns>
        protected override Boolean Read() {
            // ReadChunk runs only after VerifyFormat has accepted the file.
            if (VerifyFormat()) {
                return ReadChunk();
            }

            return false;
        }

        /// <summary>
        /// Close MMIO
        /// </summary>
        protected override void CloseMMIO() {
            // Unlike MMIOClose this does not ascend first, so it fits paths where no subchunk has
            // been entered.
            MMIO.mmioClose(hMmio, 0);
            hMmio = IntPtr.Zero;
        }
    }
}
