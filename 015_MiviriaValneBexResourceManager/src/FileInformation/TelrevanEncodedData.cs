/*
 * Extends the WAV encoded-data record with the path of the _QM.tbl table that a TELREVAN encode
 * leaves beside its output.
 */
namespace Miviria.ValneBex.ResourceManager.FileInformation
{
    public class TelrevanEncodedData : WavEncodedData
    {
        #region プロパティ
        public string QioTableFileName
        {
            get { return tableName; }
            set { tableName = value; }
        }
        #endregion

        #region フィールド
        private string tableName = string.Empty;
        #endregion
    }
}
