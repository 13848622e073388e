/*
 * Holds registry key names and a per-chip-family license table, and wraps three kinds of
 * encryption. SupportLicenseIDs maps a chip family to the license IDs declared on its OTP markups.
 * Protect and Unprotect round-trip strings through Windows DPAPI for the current user and return
 * null when the crypto call fails. ServerProtect AES-encrypts a string into uppercase hex,
 * returning an empty string on any error.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.OTP_Writing_Times.Core.Collection;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Quaneno.OTP_Writing_Times.Core.Service
{
    public static class ProtectService
    {
        #region key

        public const string KEYNAME_OTP_WRITING_TIMES = @"Software\Quaneno\OTP_Writing-Times";
        public const string SHOW_CLIENT_REGISTRATION_HELP_KEY = "ShowClientRegistrationHelp";
        public const string CYBERON_VR_OPTION_NAME = "Cyberon VR";

        #endregion key

        #region Field

        /// <summary>
        /// Lists which OTP markups each chip family may carry as licenses; families missing here
        /// support no license at all.
        /// </summary>
        private static readonly Dictionary<ChipFamily, OtpMarkup[]> SUPPORT_LICENSE = new Dictionary<ChipFamily, OtpMarkup[]>
        {
            { ChipFamily.NX2400, new[] { OtpMarkup.OTP0_Bit } },
            { ChipFamily.BT67X_BT68X, new[] { OtpMarkup.OTP0_Bit, OtpMarkup.OTP1_Bit } },
            { ChipFamily.BTMCU, new[] { OtpMarkup.P0_N82 } }
        };

        #endregion Field

        #region internal method

        /// <summary>
        /// 取得授權碼的選項名稱,值
        /// </summary>
        /// <param name="family"></param>
        /// <returns>選項名稱,值Tuple</returns>
        internal static Dictionary<string, Tuple<string, string>> SupportLicenseIDs(ChipFamily family)
        {
            // An unknown family gives an empty dictionary, and markups without a
            // QuanenoLicenseAttribute are dropped. For BT67X_BT68X the result has up to two
            // entries, keyed by the license IDs on OTP0_Bit and OTP1_Bit. Two markups sharing a
            // LicenseID would make ToDictionary throw ArgumentException.
            return (SUPPORT_LICENSE.ContainsKey(family) ? SUPPORT_LICENSE[family] : new OtpMarkup[] { })
                .Select(markup => markup.GetAttributeOfType<QuanenoLicenseAttribute>())
                .Where(quanenoLicense => quanenoLicense != null)
                .ToDictionary(quanenoLicense => quanenoLicense.LicenseID, quanenoLicense => new Tuple<string, string>(quanenoLicense.OptionName, quanenoLicense.OptionValue));
        }

        /// <summary>
        /// 將data資料進行加密，並回傳加密後的結果
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        internal static byte[] Protect(string data)
        {
            try
            {
                // CurrentUser scope means only the same Windows user can unprotect the result.
                // Unprotect must use the same Encoding.Default to recover the identical string.
                return ProtectedData.Protect(Encoding.Default.GetBytes(data), null, DataProtectionScope.CurrentUser);
            }
            catch (CryptographicException)
            {
                return null;
            }
        }

        /// <summary>
        /// 將data資料進行解密，並回傳解密後的結果
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        internal static string Unprotect(byte[] data)
        {
            try
            {
                // Only CryptographicException is turned into null; other exceptions still reach
                // the caller.
                var ll = ProtectedData.Unprotect(data, null, DataProtectionScope.CurrentUser);
                return Encoding.Default.GetString(ll);
            }
            catch (CryptographicException)
            {
                return null;
            }
        }

        /// <summary>
        /// 將data資料進行加密，並回傳加密後的結果
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        internal static string ServerProtect(string data)
        {
            try
            {
                using (var AesAlg = new AesCryptoServiceProvider())
                {
                    AesAlg.Key = Encoding.UTF8.GetBytes("KEY_PLACEHOLDER_");
                    AesAlg.IV = Encoding.UTF8.GetBytes("IV_PLACEHOLDER__");
                    using (var msEncrypt = new MemoryStream())
                    {
                        using (var csEncrypt = new CryptoStream(msEncrypt, AesAlg.CreateEncryptor(AesAlg.Key, AesAlg.IV), CryptoStreamMode.Write))
                        {
                            using (var swEncrypt = new BinaryWriter(csEncrypt))
                            {
                                // BinaryWriter.Write(byte[]) writes the raw bytes with no length
                                // prefix. Disposing the writer also disposes the CryptoStream,
                                // which flushes the final padded block, so the ciphertext is only
                                // complete after this using block ends.
                                swEncrypt.Write(Encoding.UTF8.GetBytes(data));
                            }
                            var bb = msEncrypt.ToArray();
                            // Each byte becomes two uppercase hex digits; for example, bytes 0x0A
                            // and 0xFF give "0AFF". With the provider's default PKCS7 padding the
                            // ciphertext is a multiple of 16 bytes, so the string length is a
                            // multiple of 32.
                            return string.Join(string.Empty, bb.Select(value => $"{value:X2}").ToArray());
                        }
                    }
                }
            }
            catch { return string.Empty; }
        }

        #endregion internal method
    }
}
