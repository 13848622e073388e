/*
 * Internal integer result codes and target kinds, both declared inside the nested NxpWriter.Domain
 * namespace.
 */
namespace NxpWriter
{
    namespace Domain
    {
		/// <summary>
		/// Zero means success; 1 to 8 are single-step codes, and later groups start at 300, 400,
		/// 500 and 10000.
		/// </summary>
		internal static class Result
		{
			public const int S_OK = 0;
			public const int E_OPEN_AGENT = 0x0000001;
			public const int E_OPEN_ICE_CMD = 0x0000002;
			public const int E_ENTER_BYPASS = 0x0000003;
			public const int E_EXIT_BYPASS = 0x0000004;
			public const int E_SEND_CMD = 0x0000005;
			public const int E_JEDEC_ID = 0x0000006;
			public const int E_LOSS_DATA = 0x0000007;
			public const int E_LONG_BUSY = 0x0000008;

			public const int E_SFDP = 300;
			public const int E_FIRMWARE_BIN = 400;
			public const int E_FIRMWARE_WRITE = 401;
			public const int E_READ_CTRL = 500;

			public const int E_INVALID_OP = 10000;

		}


        /// <summary>
        /// Target kinds start at 1, so default(TargetType), 0, matches no member.
        /// </summary>
        internal enum TargetType : byte
        {
            ICE = 0x01,
            ICE_SPI = 0x02,
            EV_SPI = 0x03,
            EV_OTP = 0x04,
        }
    }
}
