/*
 * Holds an encode outcome: ROM size in bytes, file name and an Ok flag.
 */
namespace Quaneno.QCode.Compiler.NY9T.CodeGen
{
    struct EncodeResult
    {
        public int RomSizeInByte;
        public string FileName;
        public bool Ok;
    }
}
