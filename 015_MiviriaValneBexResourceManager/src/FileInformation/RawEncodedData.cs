/*
 * Carries only a ROM size in words, which starts at zero until it is set; it has no section list
 * and no file name.
 */
namespace Miviria.ValneBex.ResourceManager.FileInformation
{
    public class RawEncodedData : IEncodedData
    {
        #region IEncodedData メンバ

        long romSizeWord;

        public RawEncodedData()
        {

        }

        public long RomSizeInWord
        {
            get
            {
                return romSizeWord;
            }
            set
            {
                romSizeWord = value;
            }
        }

        #endregion
    }
}
