/*
 * Writes a binary image file by joining up to five optional byte sections and then appending a
 * trailer that records where they end. Write lays the sections out in a fixed order and reads the
 * stream length after each one as that section's end offset. It passes those offsets, with the ROM
 * size and IC value, to GenerateFormat, which encodes them as little-endian fields.
 */
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.IO;

namespace Quaneno.QSpeech.Core
{
    public class NY3BinFileWriter
    {
        public void Write(string path, byte[] ev, byte[] info, byte[] source, byte[] otp,byte[] NY3P010,int usedRomSize,int recommandIC)
        {
            // The path's extension is replaced with the bin file extension, and FileMode.Create
            // overwrites any existing file.
            var BinWriter = new BinaryWriter(new FileStream(Path.ChangeExtension(path, FileType.Bin_File.GetFileTypeExtension()), FileMode.Create, FileAccess.ReadWrite));
            if (ev != null)
                BinWriter.Write(ev);
            // A null section writes nothing, so its end offset equals the previous one; for
            // example, ev of 0x100 bytes, info of 0x20 and source of 0x1000 give ends 0x100, 0x120
            // and 0x1120.
            var eventEndAddr=(int)BinWriter.BaseStream.Length;
            if (info != null)
                BinWriter.Write(info);
            var infoEndAddr=(int)BinWriter.BaseStream.Length;
            if (source != null)
                BinWriter.Write(source);
            var sourceEndAddr=(int)BinWriter.BaseStream.Length;
            if (otp != null)
                BinWriter.Write(otp);
            var otpEndAddr=(int)BinWriter.BaseStream.Length;
            // The NY3P010 section starts exactly where the otp section ends.
            var NY3P010StartAddr=(int)BinWriter.BaseStream.Length;
            if(NY3P010 != null)
                BinWriter.Write(NY3P010);
            var NY3P010EndAddr =(int)BinWriter.BaseStream.Length;
            // The source end is passed as the otp start because otp follows source directly.
            BinWriter.Write(this.GenerateFormat(sourceEndAddr,otpEndAddr,NY3P010StartAddr,NY3P010EndAddr,infoEndAddr,eventEndAddr,usedRomSize,recommandIC));

            BinWriter.Close();
        }
        private byte[] GenerateFormat(int otpStartAddress,int otpEndAddress, int NY3P010StartAddress,int NY3P010EndAddress,int evInfoEndAddress, int evEndAddress,int usedSize,int recommandIC)
        {
            // Shift binds tighter than &, so each byte is (value >> n) & 0xFF; these first two
            // fields keep only the low three bytes, so 0x1120 becomes 0x20, 0x11, 0x00.
            var fileFormat = new System.Collections.Generic.List<byte> {
                (byte)(otpStartAddress & 0xFF),
                (byte)(otpStartAddress>>8 & 0xFF),
                (byte)(otpStartAddress>>16 & 0xFF),
                (byte)(evInfoEndAddress & 0xFF),
                (byte)(evInfoEndAddress>>8 & 0xFF),
                (byte)(evInfoEndAddress>>16 & 0xFF)
            };
            // The 0x28-byte block holds eight constant bytes, six four-byte little-endian values,
            // then 0x02 and seven zeros, which makes the whole trailer 46 bytes.
            var formatInfo = new Byte[0x28]
            {
                0xA5,
                0xC3,
                0x96,
                0xF0,
                0x0F,
                0x69,
                0x3C,
                0x5A,
                (byte)(evEndAddress & 0xFF),
                (byte)(evEndAddress >> 8 & 0xFF),
                (byte)(evEndAddress >> 16 & 0xFF),
                (byte)(evEndAddress >> 24 & 0xFF),
                (byte)(otpEndAddress & 0xFF),
                (byte)(otpEndAddress >> 8 & 0xFF),
                (byte)(otpEndAddress >> 16 & 0xFF),
                (byte)(otpEndAddress >> 24 & 0xFF),
                (byte)(usedSize & 0xFF),
                (byte)(usedSize >> 8 & 0xFF),
                (byte)(usedSize >> 16 & 0xFF),
                (byte)(usedSize >> 24 & 0xFF),
                (byte)(recommandIC & 0xFF),
                (byte)(recommandIC >> 8 & 0xFF),
                (byte)(recommandIC >> 16 & 0xFF),
                (byte)(recommandIC >> 24 & 0xFF),
                (byte)(NY3P010StartAddress & 0xFF),
                (byte)(NY3P010StartAddress >> 8 & 0xFF),
                (byte)(NY3P010StartAddress >> 16 & 0xFF),
                (byte)(NY3P010StartAddress >> 24 & 0xFF),
                (byte)(NY3P010EndAddress & 0xFF),
                (byte)(NY3P010EndAddress >> 8 & 0xFF),
                (byte)(NY3P010EndAddress >> 16 & 0xFF),
                (byte)(NY3P010EndAddress >> 24 & 0xFF),
                0x02,
                0x00,
                0x00,
                0x00,
                0x00,
                0x00,
                0x00,
                0x00,
            };
            fileFormat.AddRange(formatInfo);
            return fileFormat.ToArray();
        }
    }
}
