/*
 * Wraps the outcome of loading an OTP config file: either the loaded file or an error code.
 * IsReadOk and Message are both derived from that code.
 */
using Quaneno.Util;
namespace Quaneno.Configure.Core
{
    public class OTPConifgFileResult
    {

        public ConfigureFileErrorCode ConfigureFileErrorCode { get; }
        public OTPConifgFile ConfigureFile { get; }
        public string Message => this.ConfigureFileErrorCode.GetDescription();
        public bool IsReadOk => this.ConfigureFileErrorCode == ConfigureFileErrorCode.NO_ERROR;


        /// <summary>
        /// Leaves the error code at its enum default, so IsReadOk is true only if that default is
        /// NO_ERROR.
        /// </summary>
        internal OTPConifgFileResult(OTPConifgFile configureFile)
        {
            ConfigureFile = configureFile;
        }
        internal OTPConifgFileResult(ConfigureFileErrorCode configureFileErrorCode)
            : this(configureFile: null)
        {
            this.ConfigureFileErrorCode = configureFileErrorCode;
        }
    }

}
