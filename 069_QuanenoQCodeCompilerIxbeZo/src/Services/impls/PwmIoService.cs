using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
	/// <summary>
	/// The pins the steps drive by hardware and by software PWM, and which of them need the PWM
	/// timer.
	/// </summary>
	class PwmIoService : IPwmIoService
	{
		private readonly List<PinName> hwPins = new List<PinName>();
		private readonly List<PinName> swPins = new List<PinName>();
		private readonly List<PinName> timerHwPins = new List<PinName>();
		private readonly List<PinName> timerSwPins = new List<PinName>();

		public IEnumerable<PinName> HwPins
		{
			get { return hwPins; }
		}

		public IEnumerable<PinName> SwPins
		{
			get { return swPins; }
		}

		/// <summary>
		/// A pin is listed once; it needs the timer when any step using it does.
		/// </summary>
		public void AddHw(PinName pin, bool requireTimer)
		{
			add(hwPins, timerHwPins, pin, requireTimer);
		}

		public void AddSw(PinName pin, bool requireTimer)
		{
			add(swPins, timerSwPins, pin, requireTimer);
		}

		public IEnumerable<PinName> GetTimerHwPins()
		{
			return timerHwPins;
		}

		public IEnumerable<PinName> GetTimerSwPins()
		{
			return timerSwPins;
		}

		private static void add(List<PinName> pins, List<PinName> timerPins, PinName pin, bool requireTimer)
		{
			if (!pins.Contains(pin))
				pins.Add(pin);
			if (requireTimer && !timerPins.Contains(pin))
				timerPins.Add(pin);
		}
	}
}
