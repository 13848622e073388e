/*
 * Event data carrying one CultureInfo, set at construction and read-only to outside code.
 */
using System;
using System.Globalization;

namespace Quaneno.QSpeech.Core
{
	public class CultureInfoEventArgs : EventArgs
	{
		public CultureInfo CultureInfo { get; private set; }

		public CultureInfoEventArgs(CultureInfo cultureInfo)
		{
			CultureInfo = cultureInfo;
		}
	}
}
