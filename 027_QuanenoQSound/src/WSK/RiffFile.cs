/*
 * Reads and writes RIFF-structured sound files through the Windows multimedia I/O handle held in
 * hMmio, leaving format checks and chunk parsing to subclasses. Open records the path, opens the
 * handle and then defers to the base class, while Read runs VerifyFormat and then ReadChunk. The
 * helpers share hMmio plus the parent and current subchunk records, so the handle must be opened,
 * optionally seeked, and then descended before any chunk read or write. Failure paths close the
 * handle and reset it to zero.
 */
namespace Quaneno.QSound.WSK
{
using System;
using System.Runtime.InteropServices;

using Quaneno.Util;

abstract public class RiffFile : SoundFile
{
	/// <summary>
	/// Parent chunk passed to every descent; MMIODescend searches beneath it.
	/// </summary>
	protected MMIO.MMCKINFO mmckInfoParent = new MMIO.MMCKINFO();
	/// <summary>
	/// Holds the chunk entered by the latest descent, which MMIOAscent leaves and MMIOClose also
	/// leaves before closing.
	/// </summary>
	protected MMIO.MMCKINFO mmckSubChunkIn = new MMIO.MMCKINFO();

	protected IntPtr hMmio = IntPtr.Zero;
	protected string FilePath;

	protected abstract bool VerifyFormat();
	protected abstract bool ReadChunk();

	protected bool MMIOOpen()
	{
		this.hMmio = MMIO.mmioOpen(FilePath, IntPtr.Zero, 65536);
		if(this.hMmio == IntPtr.Zero)
		{
			// Reset hMmio to zero even though the open itself failed, so later calls see a closed
			// handle.
			this.CloseMMIO();
			return false;
		}
		return true;
	}

	protected bool MMIODescend()
	{
		// Start each descent from a fresh record so values from the previous subchunk are not
		// reused.
		mmckSubChunkIn = new MMIO.MMCKINFO();
		if(
			MMIO.mmioDescend(
				this.hMmio,
				ref mmckSubChunkIn,
				ref mmckInfoParent,
				16) != MMIO.MMSYSERR_NOERROR)
		{
			// On failure, leave the subchunk and close the handle, so a false return means the
			// file is already closed.
			MMIOAscent();
			CloseMMIO();
			return false;
		}

		return true;
	}

	protected bool MMIOAscent()
	{
		MMIO.mmioAscend(this.hMmio, ref mmckSubChunkIn, 0);
		return true;
	}

	/// <summary>
	/// Always returns true so it can be chained with &amp;&amp; inside MMIOReady(int).
	/// </summary>
	protected bool MMIOSetSeek(int Offset)
	{
		MMIO.mmioSeek(this.hMmio, Offset, MMIO.SEEK_SET);
		return true;
	}

	protected int MMIOCurrentSeek()
	{
		return MMIO.mmioSeek(this.hMmio, 0, MMIO.SEEK_CUR);
	}

	protected byte[] MMIORead(int Length)
	{
		byte[] Buffer = new byte[Length];
		// Pinned so native code can write straight into the managed array; the pin is released
		// before the result is checked, so it is freed on failure as well.
		GCHandle hGC = GCHandle.Alloc(Buffer, GCHandleType.Pinned);
		IntPtr ptr   = hGC.AddrOfPinnedObject();
		int result = MMIO.mmioRead(this.hMmio, ptr, Length);
		if (hGC.IsAllocated) { hGC.Free(); }
		// A short read yields null, e.g. asking for 24 bytes and getting 10.
		if (result == -1 || result != Length) { return null; }
		return Buffer;
	}

	protected void MMIOWrite(byte[] Data)
	{
		GCHandle hGC = GCHandle.Alloc (Data, GCHandleType.Pinned);
		IntPtr ptr   = hGC.AddrOfPinnedObject ();
	
		MMIO.mmioWrite (hMmio, ptr, Data.Length);
		if (hGC.IsAllocated) { hGC.Free (); };
	}

	protected bool MMIOReady()
	{
		return MMIOOpen() && MMIODescend();
	}

	protected bool MMIOReady(int offset)
	{
		return MMIOOpen() &&
		  MMIOSetSeek(offset) && MMIODescend();
	}

	protected void MMIOClose()
	{
		// Unlike CloseMMIO, first leave the current subchunk.
		MMIOAscent();
		MMIO.mmioClose(hMmio, 0);
		hMmio = IntPtr.Zero;
	}

	protected bool ReadCuePoint(ref WaveMMIOFunction.CUEPOINT p)
	{
		p = new WaveMMIOFunction.CUEPOINT();
		return 
		  WaveMMIOFunction.ReadCuePoint(this.hMmio, ref p, 24) != -1;
	}

	protected bool ReadfmtChunk(ref WaveMMIOFunction.WAVEFORMATEX Format)
	{
		// The size passed is the marshalled layout size of the struct.
		int n = Marshal.SizeOf(Format);
		return 
		  WaveMMIOFunction.ReadWaveFormat(this.hMmio, ref Format, n) != -1;
	}

	protected bool ReadMuteChunk(ref WaveMMIOFunction.MUTECHUNK Mute)
	{
		int n = Marshal.SizeOf(Mute);
		return WaveMMIOFunction.ReadMuteChunk(this.hMmio, ref Mute, n) != -1;
	}

	protected bool ReadSectionChunk(ref WaveMMIOFunction.SECTION Section)
	{
		int n = Marshal.SizeOf(Section);
		return 
		 WaveMMIOFunction.ReadSectionChunk(this.hMmio, ref Section, n) != -1;
	}

	protected bool ReadSegmentChunk(ref WaveMMIOFunction.SEGMENT Segment)
	{
			int n = Marshal.SizeOf(Segment);
			if (WaveMMIOFunction.ReadSegmentChunk(hMmio, ref Segment, n) == -1) 
			{
				return false;
			}
			return true;
	}

	protected bool WritefmtChunk(ref WaveMMIOFunction.WAVEFORMATEX Format)
	{
		int n = System.Runtime.InteropServices.Marshal.SizeOf(Format);
		if (WaveMMIOFunction.WriteWaveFormat(this.hMmio, ref Format, n) == -1) 
		{
			return false;
		}
		return true;
	}

	protected bool WriteCuePoint(ref WaveMMIOFunction.CUEPOINT CuePoint)
	{
		int n = System.Runtime.InteropServices.Marshal.SizeOf(CuePoint);
		// The native result is ignored, so this always reports success.
		WaveMMIOFunction.WriteCuePoint(this.hMmio, ref CuePoint, n);
		return true;
	}

	protected bool WriteMuteChunk(ref WaveMMIOFunction.MUTECHUNK Mute)
	{
		int n = System.Runtime.InteropServices.Marshal.SizeOf(Mute);
		if (WaveMMIOFunction.WriteMuteChunk(this.hMmio, ref Mute, n) == -1) 
		{
			return false;
		}
		return true;
	}
	    		
	protected bool WriteSectionChunk(ref WaveMMIOFunction.SECTION Section)
	{
		int n = Marshal.SizeOf(Section);
		if (WaveMMIOFunction.WriteSectionChunk(hMmio, ref Section, n) == -1) 
		{
			return false;
		}
		return true;
	}
	    		
	protected bool WriteSegmentChunk(ref WaveMMIOFunction.SEGMENT Segment)
	{
		int n = Marshal.SizeOf(Segment);
		return 
		WaveMMIOFunction.WriteSegmentChunk(this.hMmio, ref Segment, n) != -1;
	}

	protected void FileExceptions(FileExceptionType Type)
	{
		// Close the handle before throwing so it is not left open.
		CloseMMIO();
		throw ExceptionFactory.FileExceptions(Type);
	}

	public override bool Open(string fileName)
	{
		this.FilePath = fileName;

		if (!MMIOOpen())
		{
			return false;
		}
	   
		try
		{
			return base.Open(fileName);
		} 
		catch (FaultException<string> e) 
		{
			throw new FaultException<string>(e.Code);
		}
	}

	protected override bool Read()
	{
		// ReadChunk runs only when VerifyFormat succeeds.
		return VerifyFormat() && ReadChunk();
	}

	protected override void CloseMMIO()
	{
		MMIO.mmioClose(hMmio, 0);
		hMmio = IntPtr.Zero;
	}
}
}
