/*
 * OTP builder that produces no data: every size method returns zero and Build returns an empty
 * array instead of null, so its output adds no bytes and no ROM usage.
 */
namespace Quaneno.QTone.Core
{
    internal class NullOTPBuilder : IOTPBuilder
    {
        #region IOTPBuilder Members

        public int CaculateVoiceSize(ICBody body, NY2Section section)
        {
            return 0;
        }

        public byte[] Build(QToneProject project)
        {
            return new byte[0];
        }

        #endregion

        #region IOTPBuilder Members

        public int CaculateTotalROMSize(QToneProject project)
        {
            return 0;
        }

        #endregion

        #region IOTPBuilder Members

        public int CaculateStepSize(QToneProject project)
        {
            return 0;
        }

        #endregion
    }
}
