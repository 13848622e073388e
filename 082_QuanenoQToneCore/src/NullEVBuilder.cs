/*
 * EV builder that does no work: every size is zero, the project check does nothing, and Build and
 * GenerateBinFile return null. EVBuilderColleciton returns it for any chip series without a
 * registered builder.
 */
using Quaneno.Bin.Core;

namespace Quaneno.QTone.Core
{
    internal class NullEVBuilder : IEVBuilder
    {
        #region IEVBuilder Members

        public int CaculateVoiceSize(ICBody body, NY2Section section)
        {
            return 0;
        }

        public byte[] Build(QToneProject project)
        {
            // Returns null rather than an empty array, so callers must handle a missing image.
            return null;
        }

        public NY2BinFile GenerateBinFile(QToneProject project, byte[] ev, byte[] otp, IOTPBuilder iOtpBuilder)
        {
            return null;
        }

        #endregion

        #region IEVBuilder Members

        public int CaculateTotalROMSize(QToneProject project)
        {
            return 0;
        }

        #endregion

        #region IEVBuilder Members

        public void CheckProjectForBuild(QToneProject project)
        {
        }

        #endregion
    }
}
