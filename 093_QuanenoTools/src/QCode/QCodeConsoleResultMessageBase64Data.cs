/*
 * Holds the four ROM sizes under the same names as QCodeConsoleResultMessageData. GetData copies
 * each value across unchanged, so no decoding takes place.
 */
namespace Quaneno.Tools.QCode
{
    internal class QCodeConsoleResultMessageBase64Data
    {
        public int ProgramRomSizeInWord { get; set; }
        public int DataRomSizeInWord { get; set; }
        public int MaxRomSizeInWord { get; set; }
        public int MaxProgramRomSizeInWord { get; set; }

        public QCodeConsoleResultMessageData GetData()
        {
            return new QCodeConsoleResultMessageData
            {
                ProgramRomSizeInWord = ProgramRomSizeInWord,
                DataRomSizeInWord = DataRomSizeInWord,
                MaxRomSizeInWord = MaxRomSizeInWord,
                MaxProgramRomSizeInWord = MaxProgramRomSizeInWord,
            };
        }
    }
}
