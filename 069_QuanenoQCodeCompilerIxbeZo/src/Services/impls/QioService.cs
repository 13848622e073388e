using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
	/// <summary>
	/// The QIO section of the program and the pins the build uses as QIO outputs.
	/// </summary>
	class QioService : IQioService
	{
		private QioModel section;
		private List<PinName> usedPins = new List<PinName>();

		public QioService(QCodeProgram prog)
		{
			section = prog.QioSection;
		}

		/// <summary>
		/// With no QIO section, or one without settings, pins index by port and foot instead of by
		/// an explicit mapping.
		/// </summary>
		public bool IsDefaultSetting
		{
			get { return section == null || !section.Settings.Any(); }
		}

		/// <summary>
		/// The pins used as QIO outputs, in first-use order.
		/// </summary>
		public IEnumerable<PinName> MQIOPins
		{
			get { return usedPins; }
		}

		/// <summary>
		/// In the default layout a used pin maps to Port * 4 + Feet. With a setting, the first
		/// setting's 1-based index is returned 0-based. -1 for a pin with no index.
		/// </summary>
		public int GetQioIndexOn(PinName pin)
		{
			if (IsDefaultSetting)
			{
				if (usedPins.Any(p => p.Port == pin.Port && p.Feet == pin.Feet))
					return (int)pin.Port * 4 + pin.Feet;
				return -1;
			}
			var mapping = section.Settings.First().Mappings.FirstOrDefault(m => m.Pin.Name == pin);
			if (mapping != null && mapping.Index.Value != -1)
				return mapping.Index.Value - 1;
			return -1;
		}

		public void UseQioPin(PinName pin)
		{
			if (!usedPins.Contains(pin))
				usedPins.Add(pin);
		}

		public PWMFrameRate HwPwmPBFrameRate
		{
			get { return section.HwPwmPBFrameRate; }
		}

		public PWMFrameRate HwPwmPDFrameRate
		{
			get { return section.HwPwmPDFrameRate; }
		}

		/// <summary>
		/// The pins the section drives by hardware PWM; none when the section names none.
		/// </summary>
		public IEnumerable<PinName> HwPwmPins
		{
			get
			{
				if (section.HwPwmPins == null)
					return new PinName[0];
				return section.HwPwmPins.Select(o => o.Name).ToList();
			}
		}
	}
}
