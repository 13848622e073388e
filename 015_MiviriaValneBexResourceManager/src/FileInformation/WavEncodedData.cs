/*
 * Records the name of the encoded output file, which stays empty until assigned, and a ROM size in
 * words through IEncodedData.
 */
namespace Miviria.ValneBex.ResourceManager.FileInformation
{
    public class WavEncodedData : IEncodedData
    {
        /// <summary>
        /// Starts as an empty string rather than null, so readers get a string even before a name
        /// is set.
        /// </summary>
        string vnxFileName = string.Empty;
        #region IEncodedData メンバ
        public WavEncodedData()
        {
        }

        public string EncodedFileName
        {
            get { return vnxFileName; }
            set { vnxFileName = value; }
        }

        long romSizeWord;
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
