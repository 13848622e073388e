/*
 * Reports QIO pin indices. When the program has QIO settings, the index comes from the first
 * setting. Otherwise it comes from a fixed formula over the pins recorded by UseQioPin.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.Services.impls
{
	using Model;
	using Compiler.Model;
	using Service;
	using PinName = QCode.PinName;

	class QioService : IQioService
	{
		private QioModel section;

		public QioService(NY45.Model.QCodeProgramOld prog)
		{
			section = prog.QioSection;
		}

		public bool IsDefaultSetting
		{
			get
			{
				// A missing section and a section with no settings both count as default.
				return section == null || !section.Settings.Any();
			}
		}

		List<PinName> usedPins = new List<PinName>();
		public IEnumerable<PinName> Pins { get { return this.usedPins; } }

		public int GetQioIndexOn(PinName pin)
		{
			if (IsDefaultSetting)
			{
				// With default settings the index is Port*4 + Feet, but only for pins already
				// recorded: port 2, feet 1 gives 9, and an unrecorded pin gives -1.
				if (this.usedPins.Any(p => p.Port == pin.Port && p.Feet == pin.Feet))
					return (int)pin.Port * 4 + (int)pin.Feet;
				return -1;
			}
			// Only the first setting is consulted, and a pin with no mapping gives -1.
			var mapping = section.Settings.First().Mappings.FirstOrDefault(m => m.Pin.Name == pin);
			if (mapping != null)
			{
				// Configured indices are 1-based, so 3 becomes 2, and -1 means the pin has no
				// index.
				if (mapping.Index.Value != -1)
					return mapping.Index.Value - 1;
				return -1;
			}
			return -1;
		}

		public void UseQioPin(PinName pin)
		{
			// Duplicates are ignored, and the list keeps the order in which pins were first used.
			if (!usedPins.Contains(pin))
				usedPins.Add(pin);
		}
	}
}
