/*
 * Error codes returned by IceAdapterController methods, where 0 means success; E_INVALID_OP marks
 * a call made before Open succeeded.
 */
namespace NxpWriter.Domain
{
	public static class Result
	{
        /*
         * Ice agent
         */
        public const int E_OPEN_AGENT = 1;
		public const int E_OPEN_ICE_CMD = 2;
		public const int E_ENTER_BYPASS = 3;
		public const int E_EXIT_BYPASS = 4;
		public const int E_SEND_CMD = 5;
		public const int E_JEDEC_ID = 6;
		public const int E_LOSS_DATA = 7;
		public const int E_LONG_BUSY = 8;
		public const int E_SFDP = 300;
		public const int E_INVALID_OP = 10000;
	}
}
