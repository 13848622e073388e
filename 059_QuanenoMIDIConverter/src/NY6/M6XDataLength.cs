/*
 * Measures output size without writing anything: each code word passed to PrintCode adds two bytes
 * to Length, and comments and separators are ignored.
 */
namespace Quaneno.MIDIConverter.NY6
{
    internal class M6XDataLength : M6XDataPrint
    {
        public int Length
        {
            get; private set;
        }

        public override void PrintCode(params ushort[] codes)
        {
            foreach (var t in codes)
            {
                Length += 2;
            }
        }

        public override void PrintComment(string comments)
        {

        }

        public override void PrintSeparator()
        {

        }
    }
}
