/*
 * Validates an infrared receive path, adding problems to the error collector. Names other than
 * ir_rx must start with code, and their Id must fit the bit width chosen by the ir_rx_command
 * option. The ir_rx option must be set and not Off; then the base check runs and the program
 * config is marked as using IR receive.
 */
using System;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Paths
{
	class QCodeIrReceivePath : QCodePath, IQCodeIrReceivePath
	{
		#region private variables
		/// <summary>
		/// Starts at -1, which fails each of the four range checks if never assigned.
		/// </summary>
		private int id = -1;
		#endregion

		public QCodeIrReceivePath()
		{
		}

		#region Properties (1)

		public int Id
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}

		#endregion Properties

		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
			#region fieds defenition
			IOptionService options = provider.GetService<IOptionService>();
			IProgramConfig config = provider.GetService<IProgramConfig>();
			#endregion

			// The ir_rx name itself, compared ignoring case, skips the id checks.
			if (String.Compare("ir_rx", Name, true) != 0)
				if (Name.StartsWith("code", StringComparison.OrdinalIgnoreCase))
				{
					// id range
					try
					{
						int id_i = id;
						IrBit ib = (IrBit)options.GetValue(OptionId.ir_rx_command);
						// Example: with 8-bit width, an Id of 300 exceeds 255 and reports 255 as
						// the limit.
						if (ib == IrBit._4bit)
						{
							if ((id_i < 0) || (id_i > 15))
							{
								ec.Add(Location, QCodeErrorId.IrIdOutsideOfRange, new object[] { "15" });
							}
						}
						if (ib == IrBit._8bit)
						{
							if ((id_i < 0) || (id_i > 255))
							{
								ec.Add(Location, QCodeErrorId.IrIdOutsideOfRange, new object[] { "255" });
							}
						}
						if (ib == IrBit._12bit)
						{
							if ((id_i < 0) || (id_i > 4095))
							{
								ec.Add(Location, QCodeErrorId.IrIdOutsideOfRange, new object[] { "4095" });
							}
						}
						if (ib == IrBit._16bit)
						{
							if ((id_i < 0) || (id_i > 65535))
							{
								ec.Add(Location, QCodeErrorId.IrIdOutsideOfRange, new object[] { "65535" });
							}
						}
					}
					catch (Exception)
					{
						// Any exception from reading or casting the option is reported as a
						// non-integer id.
						ec.Add(Location, QCodeErrorId.IrCodeIdNotAnInteger, new object[0]);
					}
				}
				else
				{
					ec.Add(Location, QCodeErrorId.IrCodeIdNotAnInteger, new object[0]);
				}

			if (!options.IsOptionSet(OptionId.ir_rx) || IR.Off.Equals(options.GetValue(OptionId.ir_rx)))
			{
				ec.Add(Location, QCodeErrorId.IrRxNotSetCanNotUse, new object[0]);
			}
			
			base.validate(ec, provider);
			// Set even when errors were added above.
			config.hasIrRx = true;
		}
	}
}
