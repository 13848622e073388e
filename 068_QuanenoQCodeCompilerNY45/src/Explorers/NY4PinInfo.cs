/*
 * Lists the values each pin option may take, based on the usage the pin is currently assigned.
 * AvailableValues first switches on the Usage held by the base pin info, then on the option asked
 * for. Each value is built through the PinOptionFactory handed in at construction. Only the direct
 * input, direct output and reset usages yield values; every other pairing of usage and option gets
 * an empty array.
 */
using System.Collections.Generic;

using Quaneno.Core;
using Quaneno.QCode.Explorer;

namespace Quaneno.QCode.Compiler.NY45.Explorers
{
	class NY4PinInfo : AbstractPinInfo
	{
		/// <summary>
		/// Shared factory: NY4UserIoInfo passes one instance to every pin it builds.
		/// </summary>
		PinOptionFactory valueCreator;

		internal NY4PinInfo(MicronPort port, int feet, PinOptionFactory valueCreator)
			: base(port, feet)
		{
			this.valueCreator = valueCreator;
		}

		public override IEnumerable<QCodePinOption> AvailableValues(PinOptionId option)
		{
			if (Usage == NY45SpecialUsage.DIRECT_INPUT)
			{
				switch (option)
				{
					case PinOptionId.InputMode:
						return new QCodePinOption[] 
						{
							valueCreator.CreateInputMode(PinInputMode.Normal),
							valueCreator.CreateInputMode(PinInputMode.Pulse),
						};

					case PinOptionId.TriggerMode:
						return new QCodePinOption[] 
						{
							valueCreator.CreateTriggerMode(PinTriggerType.Rising),
							valueCreator.CreateTriggerMode(PinTriggerType.Falling),
						};

					case PinOptionId.Resistor:
						return new QCodePinOption[] 
						{
							valueCreator.CreatePullHighResistor(PullHighR.Use),
							valueCreator.CreatePullHighResistor(PullHighR.NoUse),
						};
				}
			}
			else if (Usage == NY45SpecialUsage.DIRECT_OUTPUT)
			{
				switch (option)
				{
					case PinOptionId.OutputInitial:
						return new QCodePinOption[] 
						{
							valueCreator.CreateOutputInitial(OutputInitial.High),
							valueCreator.CreateOutputInitial(OutputInitial.Low),
						};

					case PinOptionId.OutputPwm:
						return new QCodePinOption[] 
						{ 
							valueCreator.CreateOutputBusy(PinOutputBusy.Busy), 
							valueCreator.CreateOutputBusy(PinOutputBusy.Free) 
						};
				}
			}
			else if (Usage == NY45SpecialUsage.RESET)
			{
				switch (option)
				{
					case PinOptionId.InputMode:
						return new QCodePinOption[] 
						{
							valueCreator.CreateInputMode(PinInputMode.Normal),
							valueCreator.CreateInputMode(PinInputMode.Pulse),
						};

					case PinOptionId.Resistor:
						return new QCodePinOption[] 
						{
							valueCreator.CreatePullHighResistor(PullHighR.Use),
							valueCreator.CreatePullHighResistor(PullHighR.NoUse),
						};
				}
			}

			// Reached for usages other than the three handled, and for options a usage's switch
			// does not list, such as TriggerMode on a reset pin.
			return new QCodePinOption[] {};
		}
	}
}
