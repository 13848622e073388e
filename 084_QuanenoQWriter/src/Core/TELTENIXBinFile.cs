/*
 * Answers writer queries for one wrapped bin file: recommended FDB and OTP labels, trim voltages,
 * a write-limit flag, multi-OTP selection and an OTP warning. Each answer is worked out on read
 * from the base class's BinFile and Chip, so no state is cached here.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Utils;
using Quaneno.Core;
using Quaneno.Util;
using Quaneno.USBClassLibrary;
using Quaneno.Bin;

namespace Quaneno.QWriter.Core
{
    class TELTENIXBinFile : absBinFile
    {
        public TELTENIXBinFile(IBinFile binFile, string filePath) : base(binFile, filePath)
        {

        }

        public override string RecommendedFDB
        {
            get 
            {
                // The FDB label depends only on whether this event-buffer lookup reports Ok.
                bool checkM3 = BinFile.GetEvBuffer(EvId.Checksum_Check_Mode_Control_1, new WriterConfigData(BinFile)).Ok;
                if (checkM3)
                {
                    // For example, a base label "X" becomes "X-02".
                    return BaseRecommendedFDB + "-02";
                }
                else
                {
                    return "N/A";
                }
            }
        }
        public override string RecommendedOTP
        {
            get
            {
                return BaseRecommendedOTP;
            }
        }
        public override string BaseRecommendedOTP
        {
            get 
            {
                // An Undefined result is shown as "N/A"; any other id is shown by its description
                // text.
                var rmndOtpId = BinFileManager.RecommendedOtp(BinFile);
                if (rmndOtpId == OtpId.Undefined) return "N/A";
                return rmndOtpId.GetDescription();
            }
        }
        public override OtpId UnknownDefaultOtpId { get; } = OtpId.Undefined;

        public override bool HasRecommendedIC { get; } = true;

        #region WriterOption
        /// <summary>
        /// This has no setter or initializer, so it stays false.
        /// </summary>
        public override bool SupportTrimSetting { get; }
      
        public override List<VoltageType> TrimVddList
        {
            get 
            {
                // A new list is built on each read, so a caller that changes it does not affect
                // later reads.
                var vtList = new List<VoltageType>() { VoltageType._2_1V, VoltageType._5_0V };
                return vtList;
            }
        }

        public override bool DownloadWritingTimesLimit
        {
            get
            {
                // This is true only for this part when the file id is null or empty.
                return BinFile.Chip.OtpPN == OtpId.NY8N165C_D16DR && string.IsNullOrEmpty(BinFile.FileId);
            }
        }

        public override bool SupportEnforceProgram { get { return false; } }

        #region SelectMultiOtp
        public override bool IsSelectMultiOtp
        {
            get 
            {
                // SupportOtpList is empty unless the group has two or more members, so a
                // single-member group is never offered as a choice.
                return this.SupportOtpList.Length > 1;
            }
        }
        public override OtpId[] SupportOtpList 
        {
            get
            {
                var res = GetGroup(Chip.OtpPN, false);
                if (res.Count <= 1) return new OtpId[0];
                return res.ToArray();
            }
        }
        #endregion
        #endregion

        #region warning message
        public override System.Tuple<string, bool> ShowOtpWarningMessage(Otp targetOtp)
        {
            // The warning check runs only for this target; every other target gets an empty
            // message and false.
            if(targetOtp.Id==OtpId.NY8N163L_QFN24)
            {
               var ny8n163lWarning= BinFileUtility.DownloadNY8LP10BWarning(base.BinFile);
                if(ny8n163lWarning.Item1)
                {
                    return new System.Tuple<string, bool>(ny8n163lWarning.Item2, true);
                }
                
            }
            return new System.Tuple<string, bool>(string.Empty, false);
        }
        #endregion
    }
}
