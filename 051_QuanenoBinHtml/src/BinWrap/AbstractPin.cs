/*
 * Base for pin wrappers: it holds one pin's type and its option store, and answers typed option
 * lookups from that store. The constructor works out a display name once, and GetName trims that
 * name. GetOption picks the value type for each option item before GetFileOption reads it, so an
 * item not routed there throws instead of returning a result.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Util;

namespace Quaneno.Bin.Html.BinWrap
{
	internal abstract class AbstractPin : IPinWarp, IGetOptionable
	{
		/// <summary>
		/// Option store of this pin; every GetOption lookup reads from it through GetFileOption.
		/// </summary>
		private readonly IOption _p;
		private readonly PinType _pinType;
		/// <summary>
		/// Display name fixed at construction; GetFullName returns it and GetName cuts it at the
		/// first slash.
		/// </summary>
		private readonly string fullName;

		protected AbstractPin(PinType pinType, IOption pin)
		{
			// Both fields are set before the lookup below because GetFileOption reads _p, which
			// would still be null if the order were swapped.
			_pinType = pinType;
			_p = pin;
			// The channel number option names the pin when present; otherwise the pin type's
			// description does. A missing option comes back as null, not as an empty result.
			var ch = this.GetFileOption<PinType>(OptionItem.ChannelNo);
			if (ch != null)
			{
				this.fullName = (ch.GetText());
			}
			else
			{
				this.fullName = pinType.GetDescription();
			}
		}

		public bool HideOption { get; set; }

		/// <summary>
		/// Extended options are absent by default; subclasses that have them override this.
		/// </summary>
		public virtual IResult GetExtOption(ExtOptionItem option)
		{
			return null;
		}

		public virtual string GetFullName()
		{
			return fullName;
		}

		/// <summary>
		/// Returns the full name up to the first slash, or the whole name when it has no slash; a
		/// full name of A/B/C gives A.
		/// </summary>
		public string GetName()
		{
			var name = GetFullName();
			var index = name.IndexOf('/');
			if (index == -1) return name;
			return name.Substring(0, index);
		}

		/// <summary>
		/// Each option item is read with the value type it is stored as, for example
		/// PinTriggerMode1 for the Int0 trigger modes and sbyte for timings and counts. A listed
		/// item that this pin does not hold returns null, and an item not listed throws
		/// UndefineOptionItemException.
		/// </summary>
		public virtual IResult GetOption(OptionItem option)
		{
			switch (option)
			{
				case OptionItem.SensorInputMode:
				case OptionItem.QioModeSelect:
				case OptionItem.WakeUp:
					return this.GetFileOption<PinIoModeType>(option);
				case OptionItem.TriggerMode_Pin0Int0:
				case OptionItem.TriggerMode_Pin1Int0:
				case OptionItem.TriggerMode_Pin10Int0:
				case OptionItem.TriggerMode_Pin11Int0:
					return this.GetFileOption<PinTriggerMode1>(option);
				case OptionItem.TriggerMode_Pin0Int1:
				case OptionItem.TriggerMode_Pin1Int1:
				case OptionItem.TriggerMode_Pin10Int1:
				case OptionItem.TriggerMode_Pin11Int1:
					return this.GetFileOption<PinTriggerMode2>(option);
				case OptionItem.TriggerMode_Pin0Int2:
				case OptionItem.TriggerMode_Pin1Int2:
				case OptionItem.TriggerMode_Pin10Int2:
				case OptionItem.TriggerMode_Pin11Int2:
					return this.GetFileOption<PinTriggerMode3>(option);
				case OptionItem.DebounceSpec0:
				case OptionItem.DebounceSpec1:
				case OptionItem.DebounceSpec10:
					return this.GetFileOption<DebounceType>(option);
				case OptionItem.TriggerFunction_Pin0:
				case OptionItem.TriggerFunction_Pin10:
				case OptionItem.TriggerFunction_Pin11:
					return this.GetFileOption<PinTriggerFunciton>(option);
				case OptionItem.ChannelNo:
					return this.GetFileOption<PinType>(option);
				case OptionItem.MicSwitch:
				case OptionItem.AECRefInputMode:
					return this.GetFileOption<PinInputType>(option);
				case OptionItem.OKYResetEnable:
					return this.GetFileOption<OKYResetSwitch>(option);
				case OptionItem.OutputSwitchMode:
				case OptionItem.AECOutputMode:
					return this.GetFileOption<PinOutputType>(option);
				case OptionItem.SinkCurrent:
				case OptionItem.OutputCurrent10:
					return this.GetFileOption<SinkCurrentType>(option);
				case OptionItem.OutputCurrent11:
					return this.GetFileOption<QioOutputType>(option);
				case OptionItem.ScaleTable_Pin0Up:
				case OptionItem.ScaleTable_Pin0Down:
					return this.GetFileOption<int>(option);
				case OptionItem.StepTable_Pin0Up:
				case OptionItem.StepTable_Pin0Down:
					return this.GetFileOption<StepTableType>(option);
				case OptionItem.Percent:
					return this.GetFileOption<PercentageType>(option);
				case OptionItem.OutputSet:
				case OptionItem.AECRefInitState:
					return this.GetFileOption<OutputInitialType>(option);
				case OptionItem.ChannelSelect:
				case OptionItem.LRChannelSelect:
				case OptionItem.Transition:
				case OptionItem.TriggerFunction2_Pin0:
				case OptionItem.TriggerFunction2_Pin10:
				case OptionItem.TriggerFunction2_Pin11:
				case OptionItem.EmphasyMode_Pin0Int0:
				case OptionItem.EmphasyMode_Pin1Int0:
				case OptionItem.EmphasyMode_Pin10Int0:
				case OptionItem.EmphasyMode_Pin11Int0:
				case OptionItem.EmphasyMode_Pin0Int1:
				case OptionItem.EmphasyMode_Pin1Int1:
				case OptionItem.EmphasyMode_Pin10Int1:
				case OptionItem.EmphasyMode_Pin11Int1:
				case OptionItem.EmphasyMode_Pin0Int2:
				case OptionItem.EmphasyMode_Pin1Int2:
				case OptionItem.EmphasyMode_Pin10Int2:
				case OptionItem.EmphasyMode_Pin11Int2:
				case OptionItem.QioSwitch:
				case OptionItem.Filter:
				case OptionItem.LongKey:
				case OptionItem.DoubleClick:
				case OptionItem.AECEnable:
				case OptionItem.NOKEnable:
				case OptionItem.AFE_VAQ:
				case OptionItem.InputBufferEnable:
				case OptionItem.VAD:
				case OptionItem.AGC:
				case OptionItem.AGC2:
				case OptionItem.BypassQ:
					return this.GetFileOption<SwitchType>(option);
				case OptionItem.QioEdgetWakeUp:
					return this.GetFileOption<sbyte>(option);
				case OptionItem.LongKeyStartTime:
					return this.GetFileOption<sbyte>(option);
				case OptionItem.DoubleClickGap:
					return this.GetFileOption<sbyte>(option);
				case OptionItem.LongKeyStopTime:
					return this.GetFileOption<sbyte>(option);
				case OptionItem.LongKeyGap:
					return this.GetFileOption<sbyte>(option);
				case OptionItem.QioWakeUpDelay:
					return this.GetFileOption<sbyte>(option);
				case OptionItem.PullHighAndWeakPull:
					return this.GetFileOption<PullHighResistorType>(option);
				case OptionItem.DebounceTime_Pin0:
					return this.GetFileOption<sbyte>(option);
				case OptionItem.ScaleNumber_Pin0Up:
					return this.GetFileOption<sbyte>(option);
				case OptionItem.ScaleNumber_Pin0Down:
					return this.GetFileOption<sbyte>(option);
				case OptionItem.OutputAssertionTime:
					return this.GetFileOption<sbyte>(option);
				default:
					throw new UndefineOptionItemException(option);
			}
		}

		public PinType GetPinType()
		{
			return _pinType;
		}

		/// <summary>
		/// Wraps the stored option in a typed result when TryGetOption finds it under this item and
		/// type T, and returns null otherwise, so callers must check for null.
		/// </summary>
		protected ITypeResult<T> GetFileOption<T>(OptionItem option)
		{
			Option<T> p;
			if (_p.TryGetOption(option, out p))
			{
				return new Result<T>(p);
			}
			return null;
		}
	}
}
