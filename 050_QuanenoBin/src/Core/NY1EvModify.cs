/*
 * Sets EvBuffer to a ByteBuffer built from the NY1 view file's EV buffer, with no config-dependent
 * branching.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Properties;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
	internal class NY1EvModify : absEvModify
	{
		public NY1EvModify(IBinFile binFile) : base(binFile)
		{
		}

		private NY1ViewBinFile ViewBinFile
		{
			get
			{
				return this.BinFile as NY1ViewBinFile;
			}
		}

		internal override void Execute()
		{
			base.EvBuffer = new ByteBuffer(this.ViewBinFile.EvBuffer, 1, (byte)0);
		}
	}
}
