/*
 * Wraps a pin's option source for the HTML layer and serves typed option lookups from it. The
 * constructor stores the pin type and the option source, then fixes the pin's display name: the
 * PinTypeDisplay option's text if that option is present, otherwise the pin type's description.
 * GetName cuts that name down to a short form, and GetOption maps each OptionItem to the value
 * type it is stored under before delegating to GetFileOption. Subclasses can override GetOption,
 * GetFullName and GetExtOption to change or extend these lookups.
 */
using System;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.BinWarp;
using Quaneno.Util;

namespace Quaneno.Bin.Html.BinWarp {
	/// <summary>
	/// use to wrap Quaneno.Bin.Core.IPin
	/// </summary>
	internal abstract class AbstractPin : IPinWarp, IGetOptionable {
		/// <summary>
		/// Option source that every GetFileOption call reads; the constructor assigns it before it
		/// resolves the display name.
		/// </summary>
		private readonly IOption _p;
		/// <summary>
		/// Pin Type enum
		/// </summary>
		private readonly PinType _pinType;

		/// <summary>
		/// store the pin's full name
		/// </summary>
		private readonly string fullName;

		/// <summary>
		/// constructor
		/// </summary>
		protected AbstractPin( PinType pinType, Quaneno.Bin.Core.IOption pin ) {
			this._pinType = pinType;
			this._p = pin;
			// This must run after _p is assigned, because GetFileOption reads _p. The local
			// variable shadows the field, which is why the assignments below use "this.".
			var fullName = GetFileOption<PinType>(OptionItem.PinTypeDisplay);
			if (fullName != null)
				this.fullName = fullName.GetText();
			else
				this.fullName = pinType.GetDescription();
		}

		/// <summary>
		/// proxy external options
		/// </summary>
		public virtual IResult GetExtOption( ExtOptionItem option ) {
			// The base class reports no external options with null; subclasses override this to
			// supply them.
			return null;
		}

		/// <summary>
		/// use to hide option or not.
		/// </summary>
		public bool HideOption {
			get;
			set;
		}

		/// <summary>
		/// get the full name of this pin
		/// </summary>
		public virtual String GetFullName() {
			return this.fullName;
		}

		/// <summary>
		/// get the short name of this pin
		/// </summary>
		public String GetName() {
			// get full name
			string fullName = this.GetFullName();
			// The short name is everything before the first '/', so "P0.1/INT" gives "P0.1", and a
			// name with no '/' is returned unchanged.
			int i = fullName.IndexOf('/');
			if (i == -1)
				return fullName;
			return fullName.Substring(0, i);
		}

		/// <summary>
		/// get the file option acording item
		/// </summary>
		/// <exception cref="UndefineOptionItemException">if the option item is not handled</exception>
		public virtual IResult GetOption( OptionItem option ) {
			// Each group of cases chooses the type argument for GetFileOption, so the value is
			// requested as the type that item is stored under. A listed item whose option is
			// absent from the source returns null.
			switch (option) {
				case OptionItem.PinMode:
				case OptionItem.PinMode_D013:
				case OptionItem.KeyScanMode:
					return GetFileOption<PinIoModeType>(option);
				case OptionItem.P0_Trigger1:
				case OptionItem.P5_Trigger1:
				case OptionItem.PI0_Trigger1:
				case OptionItem.PXX_Trigger1:
					return GetFileOption<PinTriggerMode1>(option);
				case OptionItem.P0_Trigger2:
				case OptionItem.P5_Trigger2:
				case OptionItem.PI0_Trigger2:
				case OptionItem.PXX_Trigger2:
					return GetFileOption<PinTriggerMode2>(option);
				case OptionItem.P0_Trigger3:
				case OptionItem.P5_Trigger3:
				case OptionItem.PI0_Trigger3:
				case OptionItem.PXX_Trigger3:
					return GetFileOption<PinTriggerMode3>(option);
				case OptionItem.P0_Debounce:
				case OptionItem.P5_Debounce:
				case OptionItem.P0_Period:
					return GetFileOption<DebounceType>(option);
				case OptionItem.NECWakeupKey:
				case OptionItem.POS_COM_Function:
				case OptionItem.PolarityInversion:
					return GetFileOption<PinTriggerFunciton>(option);
				case OptionItem.PinTypeDisplay:
					return GetFileOption<PinType>(option);
				case OptionItem.P5_InputType:
				case OptionItem.Scan_InputType:
					return GetFileOption<PinInputType>(option);
				case OptionItem.P5_03ResetIn:
					return GetFileOption<OKYResetSwitch>(option);
				case OptionItem.P5_OutputType:
				case OptionItem.HighDrivePin:
					return GetFileOption<PinOutputType>(option);
				case OptionItem.SinkCurrent:
				case OptionItem.P0_SinkCurrent:
					return GetFileOption<SinkCurrentType>(option);
				case OptionItem.PWM_OutputFormat:
					return GetFileOption<QioOutputType>(option);
				case OptionItem.SCT0_StepData:
				case OptionItem.SCT1_StepData:
					// Both step-data items are read as plain int values rather than as an enum.
					return GetFileOption<int>(option);
				case OptionItem.SCT0_StepTable:
				case OptionItem.SCT1_StepTable:
					return GetFileOption<StepTableType>(option);
				case OptionItem.PercentageOfGatePowerOutputTime:
					return GetFileOption<PercentageType>(option);
				case OptionItem.AudioOutput:
				case OptionItem.OutputInitialValue:
					return GetFileOption<OutputInitialType>(option);
				case OptionItem.NEC_Switch:
				case OptionItem.P0_SwitchForSetSinkCurrent:
				case OptionItem.P5_SwitchForSetPullDownRegister3:
				case OptionItem.P5_SwitchForSetPullDownRegister2:
				case OptionItem.P5_SwitchForSetPullDownRegister1:
				case OptionItem.P0_SwitchForSetPullDown:
				case OptionItem.P0_SwitchForSetPullUp:
				case OptionItem.P5_SwitchForSetPullUp:
				case OptionItem.P5_SwitchForUseSubClockOscillationExternal:
				case OptionItem.NEC_HoldSwitch:
				case OptionItem.NEC_17SwitchForShortTime:
				case OptionItem.DoubleClockMode:
				case OptionItem.P0_SoftPullDownSwitch:
				case OptionItem.P0_SoftPullUpSwitch:
				case OptionItem.P5_SoftPullDownSwitch:
				case OptionItem.P5_SoftPullUpSwitch:
				case OptionItem.PI0_SoftPullDownSwitch:
				case OptionItem.PI0_SoftPullUpSwitch:
				case OptionItem.PXX_SoftPullDownSwitch:
				case OptionItem.PXX_SoftPullUpSwitch:
				case OptionItem.SCT0_SoftPullDownSwitch:
				case OptionItem.SCT0_SoftPullUpSwitch:
				case OptionItem.SCT1_SoftPullDownSwitch:
				case OptionItem.SCT1_SoftPullUpSwitch:
				case OptionItem.TC0_SoftPullDownSwitch:
				case OptionItem.TC0_SoftPullUpSwitch:
					return GetFileOption<SwitchType>(option);
				case OptionItem.P5_PullUpResistor:
					return GetFileOption<PullHighResistorType>(option);
				case OptionItem.PullDown:
				case OptionItem.PullDownRegister3:
				case OptionItem.PullDownRegister2:
				case OptionItem.PullDownRegister1:
				case OptionItem.NEC_Hold:
				case OptionItem.PullDown_4_78:
					// These items are read as raw signed byte values.
					return GetFileOption<sbyte>(option);
				default:
					// Items with no case here throw instead of returning null. A null result
					// therefore only means that a listed item has no stored value.
					throw new UndefineOptionItemException(option);
			}
		}

		/// <summary>
		/// get the pin type
		/// </summary>
		public PinType GetPinType() {
			return this._pinType;
		}

		/// <summary>
		/// wrap to ResultWarp
		/// </summary>
		protected ITypeResult<T> GetFileOption<T>( OptionItem option ) {
			// Returns a Result<T> wrapping the found option, or null when TryGetOption<T> reports
			// no match.
			Option<T> opt;
			if (_p.TryGetOption<T>(option, out opt)) {
				return new Result<T>(opt);
			}
			return null;
		}
	}
}
