/*
 * Immutable result holders that pair an Otp with a CompareResult and two flags; every property is
 * get-only, so all values are fixed when the object is constructed.
 */
using Quaneno.Core;

namespace Quaneno.USBClassLibrary {
	public class BinVsOtpCompareResult {
		#region Public Constructors

		/// <summary>
		/// Sets everything except the Otp to false, so this result reports neither config nor
		/// program as identical.
		/// </summary>
		public BinVsOtpCompareResult ( Otp otp ) {
			Otp = otp;
			CompareResult = new CompareResult ( false, false );
			SkipRollingCode = false;
			HasOcdData = false;
		}

		public BinVsOtpCompareResult ( Otp otp, CompareResult compareResult, bool skipRollingCode, bool hasOcdData ) {
			Otp = otp;
			CompareResult = compareResult;
			SkipRollingCode = skipRollingCode;
			HasOcdData = hasOcdData;
		}

		#endregion

		#region Public Properties

		public CompareResult CompareResult { get; }

		public bool HasOcdData { get; }

		public Otp Otp { get; }

		public bool SkipRollingCode { get; }

		#endregion
	}

	public class CompareResult {
		#region Public Constructors

		/// <summary>
		/// The two flags are independent: (true, false) means only the config matched.
		/// </summary>
		public CompareResult ( bool configIdentical, bool programIdentical ) {
			ConfigIdentical = configIdentical;
			ProgramIdentical = programIdentical;
		}

		#endregion

		#region Public Properties

		public bool ConfigIdentical { get; }

		public bool ProgramIdentical { get; }

		#endregion
	}
}
