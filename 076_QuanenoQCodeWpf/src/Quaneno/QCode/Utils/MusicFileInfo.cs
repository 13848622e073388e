/*
 * Base for sound file readers that decide the file's type from its last six bytes. Open records
 * half the file length as Romsize, decrypts the file into a temporary file, reads the trailer
 * bytes into byte6 through byte1, deletes the temporary file and then asks the subclass's analyze
 * to judge them. GetByteValue lets analyze pull single bits or bit fields out of those bytes.
 */
using Quaneno.Core;
using System;
using System.IO;

namespace Quaneno.QCode.Utils
{
    public abstract class MusicFileInfo : ISoundFileInfo
    {
        #region Field
        protected Byte byte6;
        protected Byte byte5;
        protected Byte byte4;
        protected Byte byte3;
        protected Byte byte2;
        protected Byte byte1;
        protected Int32 _Romsize;
        #endregion

        protected abstract Boolean analyze();
        public Boolean Open(String FilePath)
        {
            if (!File.Exists(FilePath)) return false;

            FileInfo f = new FileInfo(FilePath);
            // Romsize counts two-byte words from the encrypted file's length; a 1001-byte file
            // gives 500.
            _Romsize = (Int32)(f.Length / 2);
            String TempFileName = Path.GetTempFileName();

            Cryptor.DecryptFile(FilePath, TempFileName);

            using (BinaryReader br = new BinaryReader(new FileStream(TempFileName, FileMode.Open, FileAccess.Read)))
            {
                // byte6 receives the sixth byte from the end and byte1 the last; a decrypted file
                // shorter than six bytes makes this Seek throw an IOException.
                br.BaseStream.Seek(-6, System.IO.SeekOrigin.End);
                byte6 = br.ReadByte();
                byte5 = br.ReadByte();
                byte4 = br.ReadByte();
                byte3 = br.ReadByte();
                byte2 = br.ReadByte();
                byte1 = br.ReadByte();
            }

            File.Delete(TempFileName);

            return analyze();
        }
        /// <summary>
        /// Returns bit ByteIndex of b, or -1 when the index is outside 0 to 8; for example index 2
        /// of 0x95 is 37 % 2, which is 1.
        /// </summary>
        protected Int32 GetByteValue(Int32 ByteIndex, Byte b)
        {
            Int32 Value = b;
            if (ByteIndex == 0)
            {
                return Value % 2;
            }

            if (ByteIndex > 8 || ByteIndex < 0)
            {
                return -1;
            }

            Value >>= ByteIndex;

            return Value % 2;
        }
        /// <summary>
        /// Returns length bits of b starting at bit ByteIndex, or -1 when length is not positive,
        /// the index is outside 0 to 8, or ByteIndex is less than length + 1.
        /// </summary>
        protected Int32 GetByteValue(Int32 ByteIndex, Int32 length, Byte b)
        {
            if (length <= 0)
            {
                return -1;
            }
            if (ByteIndex > 8 || ByteIndex < 0)
            {
                return -1;
            }
            if (ByteIndex - length - 1 < 0)
            {
                return -1;
            }

            // Example: ByteIndex 4, length 2 and b = 0x95 give (149 >> 4) % 4 = 9 % 4 = 1.
            return ((b) >> ByteIndex) % ((Int32)Math.Pow(2, length));
        }
        
        #region Property
        public Int32 Romsize
        {
            get { return _Romsize; }
        }
        #endregion


        protected MusicFileInfo()
        {

        }
    }
}
