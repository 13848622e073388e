using Quaneno.Core;
using System;

namespace Quaneno.Resource.Convert
{
	public class MD2FileConvertConfig
	{
		public IOutputStreamProvider OutputStreamProvider { get; }

		/// <summary>
		/// These defaults are written into the NX1 section of the option file. The clock value is
		/// used only there, since the IxbeZo section has its own fixed clock.
		/// </summary>
		public int OutputSampleRate { get; set; } = 24000;

		public int MIDIChannel { get; set; } = 8;

		public int SystemClock { get; set; } = 12000000;

		public ChipFamily ChipFamily { get; set; } = ChipFamily.NX1;

        /// <summary>
        /// This path is used only when the chip family is IxbeZo. When it is empty, the database
        /// is generated from the bundle instead.
        /// </summary>
        public string TimbreDatabaseFilePath { get; set; } = string.Empty;

        public MD2FileConvertConfig(IOutputStreamProvider outputStreamProvider)
		{
			OutputStreamProvider = outputStreamProvider;
		}
	}
}
