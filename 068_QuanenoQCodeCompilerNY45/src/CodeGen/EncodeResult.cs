/*
 * Outcome of an encode: ROM size in bytes, output file name and a success flag.
 */
namespace Quaneno.QCode.Compiler.NY45.CodeGen
{
    struct EncodeResult
    {
        public int RomSizeInByte;
        public string FileName;

        public bool Ok;
    }
}
