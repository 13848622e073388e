/*
 * Builds the EV buffer for the EF variant of the NX1 target. Each config type is routed as in the
 * base class, with two differences: Option yields an empty buffer, and program code comes from
 * running an NX1EFOtpModify over the same bin file and taking its OTP buffer. Config types without
 * a case here, All among them, and configs that are not NX configs end with an empty buffer.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Tools;

namespace Quaneno.Bin.Core
{
	internal class NX1EFEvModify : NX1EvModify
	{
		public NX1EFEvModify(IBinFile binFile) : base(binFile)
		{
		}

		internal override void Execute()
		{
			NX_AbstractConfig nx_AbstractConfig = this.Config as NX_AbstractConfig;
			if (nx_AbstractConfig != null)
			{
				switch (nx_AbstractConfig.ConfigType)
				{
				case NXConfigType.Boot:
					base.EvBuffer = this.GetBootCode(nx_AbstractConfig.ByteMode);
					return;
				case NXConfigType.Option:
					base.EvBuffer = new ByteBuffer(0L);
					return;
				case NXConfigType.Program:
					base.EvBuffer = this.GetProgramCode();
					return;
				case NXConfigType.SpiData:
					base.EvBuffer = this.GetSpiData(nx_AbstractConfig.Offset);
					return;
				case NXConfigType.XIP:
					base.EvBuffer = this.GetXipData();
					return;
				}
			}
			base.EvBuffer = new ByteBuffer(new byte[0]);
		}

		protected override ByteBuffer GetProgramCode()
		{
			NX1EFOtpModify nx1EFOtpModify = new NX1EFOtpModify(this.BinFile);
			nx1EFOtpModify.Execute();
			return nx1EFOtpModify.OtpBuffer;
		}
	}
}
