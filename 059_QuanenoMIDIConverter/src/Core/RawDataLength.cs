/*
 * IPrintData sink that outputs nothing and only totals the size. Byte codes add one each and
 * ushort codes add two each, while comments, separators, text and Dispose do nothing. NY6
 * conversion uses it to measure each file's event data.
 */
namespace Quaneno.MIDIConverter.Core
{
    class RawDataLength : IPrintData
    {
        internal int Length { get; private set; }

        public void PrintCode(params byte[] codes)
        {
            Length += codes.Length;
        }

        public void PrintCode(params ushort[] codes)
        {
            // Each ushort counts as two bytes; three codes add 6.
            Length += (codes.Length * 2);
        }

        public void PrintComment(string comment, bool newLine)
        {
            
        }

        public void PrintSeparator()
        {
            
        }

        public void PrintText(string comment)
        {
            
        }

        public void Dispose()
        {
            
        }
    }
}
