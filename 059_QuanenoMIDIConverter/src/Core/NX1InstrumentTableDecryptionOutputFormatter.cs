/*
 * Writes an envelope table as a C array declaration instead of DW lines. Raw bytes from the
 * provider's first file are read as 8-byte pairs, an unsigned and a signed 32-bit value, and each
 * pair is printed as a brace-enclosed element. This override replaces only the envelope output of
 * the base formatter.
 */
using System.IO;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// NX-1向け楽器テーブルファイルフォーマッタ
    /// </summary>
    class NX1InstrumentTableDecryptionOutputFormatter : NX1InstrumentTableOutputFormatter
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public NX1InstrumentTableDecryptionOutputFormatter(Stream outStream, AbstractQMidiConfig config)
            : base(outStream, config)
        {
        }
        
        /// <summary>
        /// エンベロープテーブルの出力
        /// </summary>
        public override long PrintEnvArray(OutputStream provider, string label, string fileName, IOutputStreamProvider outputStream)
        {  
            // Only the first file's data is used. With no files, an empty stream is used, so the
            // declaration still appears with no elements.
            var data = provider.FileList.Select(file => file.Value).FirstOrDefault();
            if(data == null){
                data = new MemoryStream();
            }

            Stream.WriteLine("const EnvParameter " + label + "[]= ");
            Stream.WriteLine("{");

            using(var reader = new BinaryReader(new MemoryStream(data.ToArray())))
            {
                // Reads only while a whole 8-byte pair remains, so a trailing fragment shorter
                // than 8 bytes is skipped.
                while (reader.BaseStream.Position + 8 <= reader.BaseStream.Length)
                {
                    // Starts a new tab-indented line every 40 bytes, which is five pairs per line.
                    // No line break comes before the first line.
                    if (reader.BaseStream.Position % 40 == 0)
                    {
                        if(reader.BaseStream.Position != 0){
                            PrintNewLine(false);
                        }
                        Stream.Write("\t");
                    }
                    // Pairs are right-aligned to widths 8 and 9. The ", " separator is dropped
                    // after the pair that ends the data.
                    Stream.Write(string.Format("{{{0,8},{1,9}}}{2}", reader.ReadUInt32(), reader.ReadInt32(), reader.BaseStream.Position == reader.BaseStream.Length ? string.Empty : ", "));
                }
            }
            PrintNewLine(false);
            PrintNewLine(true);
            PrintNewLine(false);

            // Always returns 0, whatever was written.
            return 0;
        }
    }
}
