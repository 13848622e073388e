/*
 * Describes the binary layout of the chip profile file and reads or writes each part in
 * little-endian order with BinaryReader and BinaryWriter. IcHeader is a 380-byte block: a 256-byte
 * ASCII title, six ints, an 8-byte date, sixteen more ints and seven zero ints. The section
 * pointers it holds are byte offsets that IcFileSerializer fills in. Instruction is a 60-byte
 * record and NYDateTime an 8-byte stamp, and each Serialize must write fields in the same order
 * its Deserialize reads them.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;

namespace Quaneno.Assembly.BcbSupport
{
	/// <summary>
	/// In-memory form of a whole file: the header, one mask int per SFR, iBit access characters per
	/// SFR and the instruction records.
	/// </summary>
	public class IcFile
	{
		public IcHeader Header = new IcHeader();
		/// <summary>
		/// [*iHeader->iSfrAddr]
		/// </summary>
		public int[] SfrMask;
		/// <summary>
		/// Holds iBit characters per SFR, row after row; each is stored as one byte.
		/// </summary>
		public char[] SfrAccessRight;
		/// <summary>
		/// Instruction Set指令集，
		/// </summary>
		public Instruction[] ISA;
	}
	public class Instruction
	{
		/// <summary>
		/// Record size in bytes: a 16-byte name plus 11 four-byte ints gives 60. IcFileSerializer
		/// uses it to size the instruction window.
		/// </summary>
		public const int Size = /* MAX_INST_NAME */16
			+ /* sizeof(int)*11 */11 * 4;
		/// <summary>
		/// [MAX_INST_NAME]
		/// </summary>
		public string sName;
		/// <summary>
		/// int iOpCodeMask;
		/// </summary>
		public int iOpCodeMask;
		/// <summary>
		/// int iOpCode;
		/// </summary>
		public int iOpCode;
		/// <summary>
		/// int iOp1Mask;
		/// </summary>
		public int iOp1Mask;
		/// <summary>
		/// int iDefaultOp1;
		/// </summary>
		public int iDefaultOp1;
		/// <summary>
		/// CHECK_FLAG_T iOp1TestFlag;
		/// </summary>
		public OperandCheckFlag iOp1TestFlag;
		/// <summary>
		/// int iOp2Mask;
		/// </summary>
		public int iOp2Mask;
		/// <summary>
		/// int iDefaultOp2;
		/// </summary>
		public int iDefaultOp2;
		/// <summary>
		/// CHECK_FLAG_T iOp2TestFlag;
		/// </summary>
		public OperandCheckFlag iOp2TestFlag;
		/// <summary>
		/// ADDRESING_MODE_T iType;
		/// </summary>
		public int iType;
		public int iNumOfAddr;
		public int iReserved;

		/// <summary>
		/// Reads the fixed 16-byte name and cuts it at the first NUL; a name that fills all 16
		/// bytes has no NUL and is kept whole.
		/// </summary>
		public void Deserialize(BinaryReader r)
		{
			var ar = new byte[16];
			r.Read(ar, 0, ar.Length);
			this.sName = Encoding.ASCII.GetString(ar);
			if (this.sName.Contains("\0"))
			{
				this.sName = this.sName.Substring(0, this.sName.IndexOf('\0'));
			}
			this.iOpCodeMask = r.ReadInt32();
			this.iOpCode = r.ReadInt32();
			this.iOp1Mask = r.ReadInt32();
			this.iDefaultOp1 = r.ReadInt32();
			this.iOp1TestFlag = (OperandCheckFlag)r.ReadInt32();
			this.iOp2Mask = r.ReadInt32();
			this.iDefaultOp2 = r.ReadInt32();
			this.iOp2TestFlag = (OperandCheckFlag)r.ReadInt32();
			this.iType = r.ReadInt32();
			this.iNumOfAddr = r.ReadInt32();
			this.iReserved = r.ReadInt32();
		}
		public void Serialize(BinaryWriter w)
		{
			var ar = new byte[16];
			// The name must fit in 16 ASCII bytes or GetBytes throws; shorter names are padded
			// with zeros.
			Encoding.ASCII.GetBytes(this.sName, 0, this.sName.Length, ar, 0);
			w.Write(ar);
			w.Write(this.iOpCodeMask);
			w.Write(this.iOpCode);
			w.Write(this.iOp1Mask);
			w.Write(this.iDefaultOp1);
			w.Write((int)this.iOp1TestFlag);
			w.Write(this.iOp2Mask);
			w.Write(this.iDefaultOp2);
			w.Write((int)this.iOp2TestFlag);
			w.Write(this.iType);
			w.Write(this.iNumOfAddr);
			w.Write(this.iReserved);
		}
		public override string ToString()
		{
			return string.Format("{0} (0x{1:X})", sName, iOpCode);
		}
	}
	public class IcHeader
	{
		/// <summary>
		/// [MAX_IC_NAME]
		/// </summary>
		public string sTitle = "Example Microchip Inc. Chip profile";
		public int iRsv0;
		public int iRsv1;
		public int iStartOfAph;
		public int iCheckSum;
		public int iVersion;
		public int iBit;
		/// <summary>
		/// MCU_DATE_TIME_T struDateTime;
		/// </summary>
		public readonly NYDateTime struDateTime = new NYDateTime();
		/// <summary>
		/// 单位word
		/// </summary>
		public int iMaxPrgRomAddr;
		/// <summary>
		/// 单位word
		/// </summary>
		public int iMaxDataRomAddr;
		public int iStartRsvRomAddr;
		public int iEndRsvRomAddr;
		public int iMaxSRAM;
		/// <summary>
		/// 数量-1
		/// </summary>
		public int iMaxSfr;
		/// <summary>
		/// 数量-1
		/// </summary>
		public int iMaxSfrMask;
		/// <summary>
		/// int *			piSfrMask;  对于一些SFR为r、w、a的可以归为一类，所以定义此指针用来指示SFR类型的
		/// </summary>
		public int iSfrPtr;
		/// <summary>
		/// char *			pcSfrAccessRight;   SFR读写权限
		/// </summary>
		public int iSfrArPtr;
		public int iInstCount;
		/// <summary>
		/// INST_T *		pstrISA;            包括编程指令/特殊指令
		/// </summary>
		public int iInstPtr;
		public int iHelpTxtPtr;
		public int iLcdModeCount;
		public int iLcdPtr;
		public int iInverseVersion;
		public int iDprWidthForMld4;
		/// <summary>
		/// Byte offset of iHelpTxtPtr: 256 title + 6 ints (24) + 8-byte date + 11 ints (44) = 332.
		/// </summary>
		public const int OffsetOfHelpTextPtr = 332;

		/// <summary>
		/// Reads the 352 bytes up to iDprWidthForMld4; the seven reserved ints after it are not
		/// read.
		/// </summary>
		public void Deserialize(BinaryReader r)
		{
			var ar = new byte[256];
			r.Read(ar, 0, ar.Length);
			this.sTitle = Encoding.ASCII.GetString(ar);
			this.sTitle = this.sTitle.Trim();
			this.iRsv0 = r.ReadInt32();
			this.iRsv1 = r.ReadInt32();
			this.iStartOfAph = r.ReadInt32();
			this.iCheckSum = r.ReadInt32();
			this.iVersion = r.ReadInt32();
			this.iBit = r.ReadInt32();
			this.struDateTime.Deserialize(r);
			this.iMaxPrgRomAddr = r.ReadInt32();
			this.iMaxDataRomAddr = r.ReadInt32();
			this.iStartRsvRomAddr = r.ReadInt32();
			this.iEndRsvRomAddr = r.ReadInt32();
			this.iMaxSRAM = r.ReadInt32();
			this.iMaxSfr = r.ReadInt32();
			this.iMaxSfrMask = r.ReadInt32();
			this.iSfrPtr = r.ReadInt32();
			this.iSfrArPtr = r.ReadInt32();
			this.iInstCount = r.ReadInt32();
			this.iInstPtr = r.ReadInt32();
			this.iHelpTxtPtr = r.ReadInt32();
			this.iLcdModeCount = r.ReadInt32();
			this.iLcdPtr = r.ReadInt32();
			this.iInverseVersion = r.ReadInt32();
			this.iDprWidthForMld4 = r.ReadInt32();
		}

		public void Serialize(BinaryWriter w)
		{
			var ar = new byte[256];
			Encoding.ASCII.GetBytes(this.sTitle, 0, this.sTitle.Length, ar, 0);
			w.Write(ar);
			// Zeros are written in place of iRsv0 and iRsv1, whatever those fields hold.
			w.Write(0);
			w.Write(0);
			w.Write(this.iStartOfAph);
			w.Write(this.iCheckSum);
			w.Write(this.iVersion);
			w.Write(this.iBit);
			this.struDateTime.Serialize(w);
			w.Write(this.iMaxPrgRomAddr);
			w.Write(this.iMaxDataRomAddr);
			w.Write(this.iStartRsvRomAddr);
			w.Write(this.iEndRsvRomAddr);
			w.Write(this.iMaxSRAM);
			w.Write(this.iMaxSfr);
			w.Write(this.iMaxSfrMask);
			w.Write(this.iSfrPtr);
			w.Write(this.iSfrArPtr);
			w.Write(this.iInstCount);
			w.Write(this.iInstPtr);
			w.Write(this.iHelpTxtPtr);
			w.Write(this.iLcdModeCount);
			w.Write(this.iLcdPtr);
			w.Write(this.iInverseVersion);
			w.Write(this.iDprWidthForMld4);

			// Reserved
			for (int i = 0; i < 7; i++)
			{
				w.Write(0);
			}
		}
	}
	/// <summary>
	/// Date stamp stored as a 2-byte year followed by six single bytes, 8 bytes in all.
	/// </summary>
	public class NYDateTime
	{
		public ushort usYear;
		public byte ucMonth;
		public byte ucDay;
		public byte ucHour;
		public byte ucMin;
		public byte ucSec;
		public byte ucMSec;
		public void Deserialize(BinaryReader r)
		{
			this.usYear = r.ReadUInt16();
			this.ucMonth = r.ReadByte();
			this.ucDay = r.ReadByte();
			this.ucHour = r.ReadByte();
			this.ucMin = r.ReadByte();
			this.ucSec = r.ReadByte();
			this.ucMSec = r.ReadByte();
		}
		public void Serialize(BinaryWriter w)
		{
			w.Write(this.usYear);
			w.Write(this.ucMonth);
			w.Write(this.ucDay);
			w.Write(this.ucHour);
			w.Write(this.ucMin);
			w.Write(this.ucSec);
			w.Write(this.ucMSec);
		}

		/// <summary>
		/// Each part is cast down to its field size; milliseconds above 255 wrap, e.g. 500 is
		/// stored as 244.
		/// </summary>
		public void FromDateTime(DateTime dt)
		{
			this.usYear = (ushort)dt.Year;
			this.ucMonth = (byte)dt.Month;
			this.ucDay = (byte)dt.Day;
			this.ucHour = (byte)dt.Hour;
			this.ucMin = (byte)dt.Minute;
			this.ucSec = (byte)dt.Second;
			this.ucMSec = (byte)dt.Millisecond;
		}
	}
}
