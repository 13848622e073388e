/*
 * Debounce and power-on trigger strings, exposed as fixed getters under one region.
 */
using System;

namespace Quaneno.QCode.Core.Token
{
	public class Tokens_Debounce
	{
		#region NY7系列
		/// <summary>
		/// The plain "Debounce" and "PowerOnTrigger" values are distinct from their Direct_ and
		/// Matrix_ forms, so each spelling stands as a separate value.
		/// </summary>
		public static String Debounce { get { return "Debounce"; } }
		public static String PowerOnTrigger { get { return "PowerOnTrigger"; } }
		public static String Direct_PowerOnTrigger { get { return "Direct_PowerOnTrigger"; } }
		public static String Direct_Debounce { get { return "Direct_Debounce"; } }

		public static String Matrix_PowerOnTrigger { get { return "Matrix_PowerOnTrigger"; } }
		public static String Matrix_Debounce { get { return "Matrix_Debounce"; } }
		public static String Matrix_Scan_SetupTime { get { return "Matrix_Scan_SetupTime"; } }
		/// <summary>
		/// ScanKeyInterval and ShortDebounce carry no Matrix_ or Direct_ prefix.
		/// </summary>
		public static String ScanKeyInterval { get { return "ScanKeyInterval"; } }
		public static String ShortDebounce { get { return "ShortDebounce"; } }
		#endregion

	}
}
