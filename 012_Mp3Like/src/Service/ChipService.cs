using Quaneno.Core;
using Quaneno.Mp3Like.Core.Enums;
using Quaneno.Mp3Like.Core.Utils;
using System.Collections.Generic;

namespace Mp3Like.Service
{
    /// <summary>
    /// A thin facade over ChipUtils that creates a new instance on every call, so no chip state is
    /// kept between calls.
    /// </summary>
    public class ChipService
    {
        #region 公開方法
        /// <summary>
        /// 轉換晶片Family
        /// </summary>
        /// <param name="family"></param>
        /// <returns></returns>
        public ChipFamily ConvertChipFamily(NyChipFamily family)
        {
            return new ChipUtils().ConvertChipFamily(family);
        }
        /// <summary>
        /// 轉換晶片Family
        /// </summary>
        /// <param name="family"></param>
        /// <returns></returns>
        public NyChipFamily ConvertChipFamily(ChipFamily family)
        {
            return new ChipUtils().ConvertChipFamily(family);
        }
        /// <summary>
        /// 取得晶片Family(OTP)
        /// </summary>
        /// <param name="nyOtpId"></param>
        /// <returns></returns>
        public ChipFamily GetChipFamily(NyOtpId nyOtpId)
        {
            return new ChipUtils().GetChipFamily(nyOtpId);
        }
        /// <summary>
        /// 取得晶片Family(OTP)
        /// </summary>
        /// <param name="otpId"></param>
        /// <returns></returns>
        public NyChipFamily GetNyChipFamily(NyOtpId otpId)
        {
            return new ChipUtils().GetNyChipFamily(otpId);
        }
        /// <summary>
        /// 轉換OTP Id
        /// </summary>
        /// <param name="otpId"></param>
        /// <returns></returns>
        public OtpId ConvertOtpId(NyOtpId otpId)
        {
            return new ChipUtils().ConvertOtpId(otpId);
        }
        /// <summary>
        /// 取得OtpId列舉
        /// </summary>
        /// <param name="chip"></param>
        /// <returns></returns>
        public List<NyOtpId> GetOtpIdList(NyChipFamily chip)
        {
            return new ChipUtils().GetOtpIdList(chip);
        }
        /// <summary>
        /// 取得晶片型號
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public string GetAssignIcBody(OtpId type)
        {
            return new ChipUtils().GetAssignIcBody(type);
        }
        /// <summary>
        /// 取得NyChip Family字串
        /// </summary>
        /// <returns></returns>
        public List<string> GetNyChipFamilyStringList()
        {
            return new ChipUtils().GetNyChipFamilyStringList();
        }
        /// <summary>
        /// 取得全部晶片型號
        /// </summary>
        /// <returns></returns>
        public Dictionary<NyChipFamily, List<NyOtpId>> GetTotalNyChip()
        {
            return new ChipUtils().GetTotalNyChip();
        }
        /// <summary>
        /// 取得支援的晶片型號
        /// </summary>
        /// <returns></returns>
        public List<NyChipFamily> GetSupportNyChipFamilies()
        {
            return new ChipUtils().GetSupportNyChipFamilies();
        }
        /// <summary>
        /// 取得晶片資訊
        /// </summary>
        /// <param name="otpId"></param>
        /// <returns></returns>
        public Otp GetOptInfo(OtpId otpId)
        {
            return new ChipUtils().GetOptInfo(otpId);
        }
        /// <summary>
        /// 取得OTP Romsize
        /// </summary>
        /// <returns></returns>
        public int GetOtpRomsize(Quaneno.Mp3Like.Core.Enums.NyOtpId nyOtpId)
        { 
            return new ChipUtils().GetOtpRomsize(nyOtpId);
        }
        #endregion 公開方法
    }
}
