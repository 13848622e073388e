/*
 * Pin output whose information collection marks its port as QIO in the program config, passes the
 * pin to AddQioPin and records its use with the QIO service; validation requires at least one
 * voice file that supports QIO.
 */
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using IServiceProvider = System.IServiceProvider;

namespace Quaneno.QCode.Compiler.IxbeZo.Model
{
	internal class QioPinOutput : PinOutputBase
	{
		public QioPinOutput(QCode.PinName pin, ITextLocation location)
			: base(pin, location)
		{
		}

		public override void CollectInformation(IServiceProvider provider)
		{
			base.CollectInformation(provider);
			var configService = provider.GetService<IProgramConfigService>();
			// PortA through PortH each set their matching ConfigId; any other port falls through
			// the switch without setting a flag, yet the pin is still added and used below.
			switch (Pin.Port)
			{
				case MicronPort.PortA: configService.Set(ConfigId.PA_QIO); break;
				case MicronPort.PortB: configService.Set(ConfigId.PB_QIO); break;
				case MicronPort.PortC: configService.Set(ConfigId.PC_QIO); break;
				case MicronPort.PortD: configService.Set(ConfigId.PD_QIO); break;
				case MicronPort.PortE: configService.Set(ConfigId.PE_QIO); break;
				case MicronPort.PortF: configService.Set(ConfigId.PF_QIO); break;
				case MicronPort.PortG: configService.Set(ConfigId.PG_QIO); break;
				case MicronPort.PortH: configService.Set(ConfigId.PH_QIO); break;
			}
			configService.AddQioPin(Pin);

			var qioService = provider.GetService<IQioService>();
			qioService.UseQioPin(Pin);
		}

		public override void Validate(IErrorCollect ec, IServiceProvider provider)
		{
			base.Validate(ec, provider);
			validatePinExists(ec, provider);
			validatePinReserved(ec, provider);

			var voiceFileService = provider.GetService<IVoiceFileService>();
			if (!voiceFileService.Items.Any(v => v.SupportQIO))
				ec.Add(Location, QCodeErrorId.QIO_REQUIRE_QIO_VOICEFILE);
		}

		public override int Code
		{
			get { return 5; }
		}
	}
}
