/*
 * Plain record of the four ROM sizes, in words, behind a result message. GetBase64Data copies them
 * unchanged into the type that GetConsoleText serializes.
 */
namespace Quaneno.Tools.QCode
{
    internal class QCodeConsoleResultMessageData
    {
        public int ProgramRomSizeInWord { get; set; }
        public int DataRomSizeInWord { get; set; }
        public int MaxRomSizeInWord { get; set; }
        public int MaxProgramRomSizeInWord { get; set; }
        
        public QCodeConsoleResultMessageBase64Data GetBase64Data()
        {
            return new QCodeConsoleResultMessageBase64Data
            {
                ProgramRomSizeInWord = ProgramRomSizeInWord,
                DataRomSizeInWord = DataRomSizeInWord,
                MaxRomSizeInWord = MaxRomSizeInWord,
                MaxProgramRomSizeInWord = MaxProgramRomSizeInWord,
            };
        }
    }
}
