/*
 * Counts the bytes a code sequence would take instead of printing it: two per code, nothing for
 * comments or separators, and Length keeps growing across calls.
 */
namespace Quaneno.MIDIConverter.VALRATRA
{
    class M7XDataLength : M7XDataPrint
    {
        public int Length { get; private set; }

        public override void PrintCode(params ushort[] codes)
        {
            foreach (var code in codes)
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
