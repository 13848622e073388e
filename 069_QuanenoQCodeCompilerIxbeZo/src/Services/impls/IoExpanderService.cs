using System;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
	/// <summary>
	/// Reads the IO expander section of the program.
	/// </summary>
	class IoExpanderService : IIoExpanderService
	{
		public IoExpanderService(QCodeProgram prog)
		{
			this.prog = prog;
		}

		private QCodeProgram prog;

		private IoExpanderModel model
		{
			get { return prog.IoExpanderSection; }
		}

		public bool Enabled
		{
			get { return model.Enable; }
		}

		public bool IsEnabled(int sw_exp_id)
		{
			return model.IsEnable(sw_exp_id);
		}

		/// <summary>
		/// The hardware id the section gives the expander in software slot 0 to 3.
		/// </summary>
		public int GetHwExpId(int sw_exp_id)
		{
			switch (sw_exp_id)
			{
				case 0: return model.Expander0Id;
				case 1: return model.Expander1Id;
				case 2: return model.Expander2Id;
				case 3: return model.Expander3Id;
				default:
					throw new ArgumentException("io expander " + sw_exp_id.ToString() + " not supported");
			}
		}

		public PinName SCL
		{
			get { return model.SCL; }
		}

		public PinName SDA
		{
			get { return model.SDA; }
		}

		public PWMFrameRate HwFrameRate0 { get { return model.HwFrameRate0; } }
		public PWMFrameRate HwFrameRate1 { get { return model.HwFrameRate1; } }
		public PWMFrameRate HwFrameRate2 { get { return model.HwFrameRate2; } }
		public PWMFrameRate HwFrameRate3 { get { return model.HwFrameRate3; } }

		/// <summary>
		/// The debounce time of the direct keys.
		/// </summary>
		public int DebounceInMs
		{
			get { return model.DirectDebounceInMs; }
		}

		public bool PowerOnTrigger0 { get { return model.DirectPowerOnTrigger0; } }
		public bool PowerOnTrigger1 { get { return model.DirectPowerOnTrigger1; } }
		public bool PowerOnTrigger2 { get { return model.DirectPowerOnTrigger2; } }
		public bool PowerOnTrigger3 { get { return model.DirectPowerOnTrigger3; } }

		public IoExpPinSettingCollection GetPinSetting(PinName pin)
		{
			return model.GetPinSettings(pin);
		}

		public IoExpanderPinMapping GetPinMapping(int exp_id)
		{
			return model.GetPinMapping(exp_id);
		}

		/// <summary>
		/// For an expander port gives the expander slot (0 to 3) and the port's index in that
		/// expander (0 or 1), for example P3M gives 1 and 1; false for a port of the chip itself.
		/// </summary>
		public bool TryGetCodegenParam(MicronPort port, out int hw_exp_id, out int port_id)
		{
			if (!port.IsExpanderPort())
			{
				hw_exp_id = -1;
				port_id = -1;
				return false;
			}
			hw_exp_id = IoExpanderHelper.GetExpanderSwId(port);
			port_id = IoExpanderHelper.GetExpanderPorts(hw_exp_id).ToList().IndexOf(port);
			return true;
		}
	}
}
