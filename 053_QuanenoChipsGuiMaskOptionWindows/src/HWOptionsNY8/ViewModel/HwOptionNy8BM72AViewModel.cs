/*
 * Drives the mask-option window for this chip on top of the inherited NY8 view model: Load copies
 * settings from the mask ROM into the option view models, and Save and SaveIoModelGroup write them
 * back. Assigning a package type moves the per-pin labels over the package picture, resets each
 * pin's function text and then replays every option handler, so the texts reflect the current
 * selections. The PWM, INT, EX_CKI1, IR-current and oscillator handlers add or remove function
 * names in the per-pin text properties, and those property setters push the text into the matching
 * IoModel row. PB.4/PB.5 and PC.0/PC.1 form a paired ADC/PWM switch: ticking one pin copies its
 * state to its partner and the inverse to the other pair, which also moves PWM option labels and
 * function texts. LVR voltage, divider and 2T settings are recomputed from per-chip tables when
 * oscillator, VDD or build-in cap settings change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Quaneno.Core;
using Quaneno.Globalization;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.Model;
using Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls;
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using PwmCurrent = Quaneno.Core.PwmCurrent;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel
{
	public class HwOptionNy8BM72AViewModel : HwOptionNy8A056AViewModel
	{
		/// <summary>
		/// Pin names double as option captions and as keys compared against IoModel.PinName and the
		/// "Port.Feet" strings built in CreateIoModelGroup, so they must keep exactly the "PA.1"
		/// form.
		/// </summary>
		private const string PcPullHighStrengthText = "PC Pull-High Resistor";
		private const string Pwm1LocationHeader = "PWM1 Output Pin";
		private const string Pwm1Pin1 = "PB.3";
		private const string Pwm1Pin2 = "PB.4";
		private const string Pwm1Pin2Switch = "PC.1";
		private const string Pwm2LocationHeader = "PWM2 Output Pin";
		private const string Pwm2Pin1 = "PB.2";
		private const string Pwm2Pin2 = "PB.5";
		private const string Pwm2Pin2Switch = "PC.0";
		private const string Pwm2Pin3 = "PB.6";
		private const string Pwm3LocationHeader = "PWM3 Output Pin";
		private const string Pwm3Pin1 = "PA.7";
		private const string Pwm3Pin2 = "PA.2";
		private const string ExtInt0LocationHeader = "INT0 Input Pin";
		private const string ExtInt0Pin1 = "PB.0";
		private const string ExtInt0Pin2 = "PA.4";
		private const string ExtInt1LocationHeader = "INT1 Input Pin";
		private const string ExtInt1Pin1 = "PB.1";
		private const string ExtInt1Pin2 = "PA.3";
		private const string ExtInt2LocationHeader = "INT2 Input Pin";
		/// <summary>
		/// The INT2 choice is between no pin and PA.5, which is why CreateIoModelGroup and
		/// SaveIoModelGroup map an enabled PA.5 to option two rather than option one.
		/// </summary>
		private const string ExtInt2Pin1 = "None";
		private const string ExtInt2Pin2 = "PA.5";
		private const string ExtClkLocationHeader = "EX__CKI1 Input Pin";
		private const string ExtClkPin1 = "PA.1";
		private const string ExtClkPin2 = "PA.2";

		/// <summary>
		/// Package captions go through _resourceHelper.Replace in SOP16Name and SOP20Name, and the
		/// image paths are relative strings handed to the view through PackageImageSource.
		/// </summary>
		private const string SOP16PackageName = "NY8BM72AS16";
		private const string SOP20PackageName = "NY8BM72AS20 / NY8BM72AP20";
		private const string SOP16ImagePath = @"..\Resource\NY8BM72A_SOP16.jpg";
		private const string SOP20ImagePath = @"..\Resource\NY8BM72A_SOP20.jpg";

		/// <summary>
		/// IrCurrentChanged uses this as a direct index into IoModelGroup, so it relies on the row
		/// at position 3 being the PA.3 row.
		/// </summary>
		private const int PA3Index = 3;

		private ResourceModeHelper _resourceHelper = new ResourceModeHelper();
		/// <summary>
		/// Holds the cast value -1 until Load assigns the mask ROM's package; the PackageType
		/// setter does its work only when the new value differs from the stored one.
		/// </summary>
		private PackageType _packageType = (PackageType)(-1);

		private string _packageImageSource;

		/// <summary>
		/// Margins position each pin's label over the package picture; the PackageType setter fills
		/// all of them at once.
		/// </summary>
		private Thickness _pA0Margin;
		private Thickness _pA1Margin;
		private Thickness _pA2Margin;
		private Thickness _pA3Margin;
		private Thickness _pA4Margin;
		private Thickness _pA5Margin;
		private Thickness _pA6Margin;
		private Thickness _pA7Margin;
		private Thickness _pB0Margin;
		private Thickness _pB1Margin;
		private Thickness _pB2Margin;
		private Thickness _pB3Margin;
		private Thickness _pB4Margin;
		private Thickness _pB5Margin;
		private Thickness _pB6Margin;
		private Thickness _pB7Margin;
		private Thickness _pC0Margin;
		private Thickness _pC1Margin;

		/// <summary>
		/// Per-pin function texts are slash-separated lists such as "AIN2/BZ3/PWM3"; their setters
		/// copy the text into the IoModel row of the same pin.
		/// </summary>
		private string _pA1Functions = string.Empty;
		private string _pA2Functions = string.Empty;
		private string _pA3Functions = string.Empty;
		private string _pA4Functions = string.Empty;
		private string _pA6Functions = string.Empty;
		private string _pA7Functions = string.Empty;
		private string _pB0Functions = string.Empty;
		private string _pB1Functions = string.Empty;
		private string _pB2Functions = string.Empty;
		private string _pB3Functions = string.Empty;
		private string _pB4Functions = string.Empty;
		private string _pB5Functions = string.Empty;
		private string _pB6Functions = string.Empty;
		private string _pB7Functions = string.Empty;
		private string _pC0Functions = string.Empty;
		private string _pC1Functions = string.Empty;

		private int _pCColumn;
		private HorizontalAlignment _pCHorizontalAlign;
		private Visibility _pBFuncVisibility;
		private Visibility _pinFunctionVisibility;
		private Visibility _functionsColumnVisibility;

		private Visibility _engineerControlVisibility;

		/// <summary>
		/// True only while Load runs; SetAdcPwmStatus reads it so an SSOP8 package keeps the
		/// ADC/PWM ticks loaded from the mask ROM instead of overwriting them with defaults.
		/// </summary>
		private bool _isLoadProc;



		public InputVoltageLevelOptionViewModel TriggerLevelVm { get; } = new InputVoltageLevelOptionViewModel();
		public PullHighResistorViewModel PcPullHighVm { get; } = new PullHighResistorViewModel();
		public BuildInCapViewModel BuildInCapVm { get; } = new BuildInCapViewModel();

		/// <summary>
		/// The setter is the single place that lays out the package view; Load assigns it last,
		/// after the location view models have their options and callbacks, because the handlers it
		/// replays read those options.
		/// </summary>
		public PackageType PackageType
		{
			get => _packageType;
			set
			{
				if (_packageType == value) return;
				_packageType = value;
				RaisePropertyChanged(nameof(PackageType));
				// SSOP8 has no picture, so every label margin is zeroed and the PC column falls
				// back to column 0, left aligned.
				if (_packageType == PackageType.SSOP8)
				{
					PackageImageSource = null;
					PA0Margin = new Thickness(0);
					PA1Margin = new Thickness(0);
					PA2Margin = new Thickness(0);
					PA3Margin = new Thickness(0);
					PA4Margin = new Thickness(0);
					PA5Margin = new Thickness(0);
					PA6Margin = new Thickness(0);
					PA7Margin = new Thickness(0);
					PB0Margin = new Thickness(0);
					PB1Margin = new Thickness(0);
					PB2Margin = new Thickness(0);
					PB3Margin = new Thickness(0);
					PB4Margin = new Thickness(0);
					PB5Margin = new Thickness(0);
					PB6Margin = new Thickness(0);
					PB7Margin = new Thickness(0);
					PC0Margin = new Thickness(0);
					PC1Margin = new Thickness(0);
					PCColumn = 0;
					PCHorizontalAlign = HorizontalAlignment.Left;
				}
				else
				{
					// Any package other than SSOP8 and SOP16 takes the SOP20 picture and margins.
					PackageImageSource = _packageType == PackageType.SOP16 ? SOP16ImagePath : SOP20ImagePath;
					// Each margin has a bottom equal and opposite to its top, which moves the
					// label down without changing the height it takes; SOP20 does the same with
					// left and right. For SOP16, PA0 gets Thickness(246, 304, 0, -304), placing it
					// 246 units from the left edge and 304 down.
					PA0Margin = _packageType == PackageType.SOP16 ? new Thickness(221 + 25, 274 + 30, 0, -274 - 30) : new Thickness(261 + 25, 226 + 31, -261 - 25, -226 - 31);
					PA1Margin = _packageType == PackageType.SOP16 ? new Thickness(221 + 25, 232 + 26, 0, -232 - 26) : new Thickness(261 + 25, 187 + 25, -261 - 25, -187 - 25);
					PA2Margin = _packageType == PackageType.SOP16 ? new Thickness(221 + 25, 190 + 23, 0, -190 - 23) : new Thickness(261 + 25, 144 + 23, -261 - 25, -144 - 23);
					PA3Margin = _packageType == PackageType.SOP16 ? new Thickness(221 + 25, 148 + 23, 0, -148 - 23) : new Thickness(261 + 25, 103 + 21, -261 - 25, -103 - 21);
					PA4Margin = _packageType == PackageType.SOP16 ? new Thickness(221 + 25, 106 + 19, 0, -106 - 19) : new Thickness(261 + 25, 61 + 20, -261 - 25, -61 - 20);
					// Right-column labels use the right margin instead of the left: 246 for SOP16
					// and 307 for SOP20.
					PA5Margin = _packageType == PackageType.SOP16 ? new Thickness(0, 190 + 23, 221 + 25, -190 - 23) : new Thickness(0, 144 + 23, 282 + 25, -144 - 23);
					PA6Margin = _packageType == PackageType.SOP16 ? new Thickness(0, 106 + 19, 221 + 25, -106 - 19) : new Thickness(0, 61 + 20, 282 + 25, -61 - 20);
					PA7Margin = _packageType == PackageType.SOP16 ? new Thickness(0, 148 + 23, 221 + 25, -148 - 23) : new Thickness(0, 103 + 21, 282 + 25, -103 - 21);
					PB0Margin = _packageType == PackageType.SOP16 ? new Thickness(0, 365 + 26, 221 + 25, -365 - 26) : new Thickness(0, 317 + 24, 282 + 25, -317 - 24);
					PB1Margin = _packageType == PackageType.SOP16 ? new Thickness(0, 324 + 24, 221 + 25, -324 - 24) : new Thickness(0, 275 + 24, 282 + 25, -275 - 24);
					PB2Margin = _packageType == PackageType.SOP16 ? new Thickness(0, 274 + 30, 221 + 25, -274 - 30) : new Thickness(0, 226 + 31, 282 + 25, -226 - 31);
					PB3Margin = _packageType == PackageType.SOP16 ? new Thickness(0, 232 + 26, 221 + 25, -232 - 26) : new Thickness(-8, 187 + 25, 282 + 25, -187 - 25);
					// On SOP16, PB4 to PB7 get zero margins, while PC0 and PC1 take left-column
					// positions.
					PB4Margin = _packageType == PackageType.SOP16 ? new Thickness(0, 0, 0, 0) : new Thickness(261 + 25, 317 + 24, -261 - 25, -317 - 24);
					PB5Margin = _packageType == PackageType.SOP16 ? new Thickness(0, 0, 0, 0) : new Thickness(261 + 25, 275 + 24, -261 - 25, -275 - 24);
					PB6Margin = _packageType == PackageType.SOP16 ? new Thickness(0, 0, 0, 0) : new Thickness(261 + 25, 356 + 27, -261 - 25, -356 - 27);
					PB7Margin = _packageType == PackageType.SOP16 ? new Thickness(0, 0, 0, 0) : new Thickness(261 + 25, 399 + 26, -261 - 25, -399 - 26);
					PC0Margin = _packageType == PackageType.SOP16 ? new Thickness(221 + 25, 324 + 24, 0, -324 - 24) : new Thickness(0, 356 + 27, 282 + 25, -356 - 27);
					PC1Margin = _packageType == PackageType.SOP16 ? new Thickness(221 + 25, 365 + 26, 0, -365 - 26) : new Thickness(0, 399 + 26, 282 + 25, -399 - 26);
					// SOP16 puts the PC labels in grid column 1 and left-aligns them; SOP20 keeps
					// column 0 and right-aligns them.
					PCColumn = _packageType == PackageType.SOP16 ? 1 : 0;
					PCHorizontalAlign = _packageType == PackageType.SOP16 ? HorizontalAlignment.Left : HorizontalAlignment.Right;
				}

				// Each text is reset to its base function list before the handlers below run, so
				// names added for the previous package or selection do not survive the switch.
				PA1Functions = "AIN1";
				PA2Functions = "AIN2/BZ3";
				PA3Functions = "AIN3";
				PA4Functions = "AIN4/EX_CKI0";
				PA6Functions = "";
				PA7Functions = "";

				PB0Functions = "";
				PB1Functions = "AIN5";
				PB2Functions = "AIN6/BZ2";
				PB3Functions = "AIN7/BZ1/CMPO/T3OUT";
				PB4Functions = "AIN8/T1OUT";
				PB5Functions = "AIN9";
				PB6Functions = "AIN10";
				PB7Functions = "AIN11/T2OUT";

				PC0Functions = "";
				PC1Functions = "";

				// The PB function column shows only for SOP20; SSOP8 hides the per-pin labels and
				// shows the separate functions column instead.
				PBFuncVisibility = _packageType == PackageType.SOP20 ? Visibility.Visible : Visibility.Hidden;
				PinFunctionVisibility = _packageType == PackageType.SSOP8 ? Visibility.Hidden : Visibility.Visible;
				FunctionsColumnVisibility = _packageType == PackageType.SSOP8 ? Visibility.Visible : Visibility.Collapsed;


				// SSOP8 unlocks the ADC/PWM checkboxes with the PB pair ticked, although during
				// Load the ticks from the mask ROM are kept; SOP16 locks them with the PC pair
				// ticked, and other packages lock them with the PB pair ticked.
				if (_packageType == PackageType.SSOP8)
				{
					SetAdcPwmStatus(true, false);
				}
				else
				{
					SetAdcPwmStatus(false, _packageType == PackageType.SOP16 ? true : false);
				}

				// AdcPwmChanged runs first so the PB4/PB5 and PC0/PC1 texts sit on the active pair
				// before the PWM handlers read row 12 or row 13 to choose which pin receives PWM1
				// or PWM2.
				AdcPwmChanged();
				Pwm1Changed();
				Pwm2Changed();
				Pwm3Changed();
				Int0Changed();
				Int1Changed();
				ExCki1Changed();
				IrCurrentChanged();
			}
		}
		public string PackageImageSource
		{
			get => _packageImageSource;
			set
			{
				if (_packageImageSource == value) return;
				_packageImageSource = value;
				RaisePropertyChanged(nameof(PackageImageSource));
			}
		}
		/// <summary>
		/// These package names pass through the resource helper before they reach the view.
		/// </summary>
		public string SOP16Name => _resourceHelper.Replace(SOP16PackageName);
		public string SOP20Name => _resourceHelper.Replace(SOP20PackageName);


		public Thickness PA0Margin
		{
			get => _pA0Margin;
			set
			{
				if (_pA0Margin == value) return;
				_pA0Margin = value;
				RaisePropertyChanged(nameof(PA0Margin));
			}
		}
		public Thickness PA1Margin
		{
			get => _pA1Margin;
			set
			{
				if (_pA1Margin == value) return;
				_pA1Margin = value;
				RaisePropertyChanged(nameof(PA1Margin));
			}
		}
		public Thickness PA2Margin
		{
			get => _pA2Margin;
			set
			{
				if (_pA2Margin == value) return;
				_pA2Margin = value;
				RaisePropertyChanged(nameof(PA2Margin));
			}
		}
		public Thickness PA3Margin
		{
			get => _pA3Margin;
			set
			{
				if (_pA3Margin == value) return;
				_pA3Margin = value;
				RaisePropertyChanged(nameof(PA3Margin));
			}
		}
		public Thickness PA4Margin
		{
			get => _pA4Margin;
			set
			{
				if (_pA4Margin == value) return;
				_pA4Margin = value;
				RaisePropertyChanged(nameof(PA4Margin));
			}
		}
		public Thickness PA5Margin
		{
			get => _pA5Margin;
			set
			{
				if (_pA5Margin == value) return;
				_pA5Margin = value;
				RaisePropertyChanged(nameof(PA5Margin));
			}
		}
		public Thickness PA6Margin
		{
			get => _pA6Margin;
			set
			{
				if (_pA6Margin == value) return;
				_pA6Margin = value;
				RaisePropertyChanged(nameof(PA6Margin));
			}
		}
		public Thickness PA7Margin
		{
			get => _pA7Margin;
			set
			{
				if (_pA7Margin == value) return;
				_pA7Margin = value;
				RaisePropertyChanged(nameof(PA7Margin));
			}
		}
		public Thickness PB0Margin
		{
			get => _pB0Margin;
			set
			{
				if (_pB0Margin == value) return;
				_pB0Margin = value;
				RaisePropertyChanged(nameof(PB0Margin));
			}
		}
		public Thickness PB1Margin
		{
			get => _pB1Margin;
			set
			{
				if (_pB1Margin == value) return;
				_pB1Margin = value;
				RaisePropertyChanged(nameof(PB1Margin));
			}
		}
		public Thickness PB2Margin
		{
			get => _pB2Margin;
			set
			{
				if (_pB2Margin == value) return;
				_pB2Margin = value;
				RaisePropertyChanged(nameof(PB2Margin));
			}
		}
		public Thickness PB3Margin
		{
			get => _pB3Margin;
			set
			{
				if (_pB3Margin == value) return;
				_pB3Margin = value;
				RaisePropertyChanged(nameof(PB3Margin));
			}
		}
		public Thickness PB4Margin
		{
			get => _pB4Margin;
			set
			{
				if (_pB4Margin == value) return;
				_pB4Margin = value;
				RaisePropertyChanged(nameof(PB4Margin));
			}
		}
		public Thickness PB5Margin
		{
			get => _pB5Margin;
			set
			{
				if (_pB5Margin == value) return;
				_pB5Margin = value;
				RaisePropertyChanged(nameof(PB5Margin));
			}
		}
		public Thickness PB6Margin
		{
			get => _pB6Margin;
			set
			{
				if (_pB6Margin == value) return;
				_pB6Margin = value;
				RaisePropertyChanged(nameof(PB6Margin));
			}
		}
		public Thickness PB7Margin
		{
			get => _pB7Margin;
			set
			{
				if (_pB7Margin == value) return;
				_pB7Margin = value;
				RaisePropertyChanged(nameof(PB7Margin));
			}
		}
		public Thickness PC0Margin
		{
			get => _pC0Margin;
			set
			{
				if (_pC0Margin == value) return;
				_pC0Margin = value;
				RaisePropertyChanged(nameof(PC0Margin));
			}
		}
		public Thickness PC1Margin
		{
			get => _pC1Margin;
			set
			{
				if (_pC1Margin == value) return;
				_pC1Margin = value;
				RaisePropertyChanged(nameof(PC1Margin));
			}
		}

		/// <summary>
		/// Each function-text setter forwards the new value to the IoModel row whose PinName
		/// matches; the constant used is only the pin name, so PA1 uses ExtClkPin1 because both are
		/// "PA.1".
		/// </summary>
		public string PA1Functions
		{
			get => _pA1Functions;
			set
			{
				if (_pA1Functions == value) return;
				_pA1Functions = value;
				RaisePropertyChanged(nameof(PA1Functions));
				SetPinFunctions(ExtClkPin1, value);

			}
		}
		public string PA2Functions
		{
			get => _pA2Functions;
			set
			{
				if (_pA2Functions == value) return;
				_pA2Functions = value;
				RaisePropertyChanged(nameof(PA2Functions));
				// "PA.2" is shared by the PWM3 and EX_CKI1 options, so both Pwm3Changed and
				// ExCki1Changed edit this text.
				SetPinFunctions("PA.2", value);
			}
		}
		public string PA3Functions
		{
			get => _pA3Functions;
			set
			{
				if (_pA3Functions == value) return;
				_pA3Functions = value;
				RaisePropertyChanged(nameof(PA3Functions));
				// PA.3 collects INT1 from Int1Changed and LIR from IrCurrentChanged.
				SetPinFunctions("PA.3", value);
			}
		}
		public string PA4Functions
		{
			get => _pA4Functions;
			set
			{
				if (_pA4Functions == value) return;
				_pA4Functions = value;
				RaisePropertyChanged(nameof(PA4Functions));
				SetPinFunctions(ExtInt0Pin2, value);
			}
		}
		public string PA6Functions
		{
			get => _pA6Functions;
			set
			{
				if (_pA6Functions == value) return;
				_pA6Functions = value;
				RaisePropertyChanged(nameof(PA6Functions));
				SetPinFunctions("PA.6", value);
			}
		}
		public string PA7Functions
		{
			get => _pA7Functions;
			set
			{
				if (_pA7Functions == value) return;
				_pA7Functions = value;
				RaisePropertyChanged(nameof(PA7Functions));
				SetPinFunctions(Pwm3Pin1, value);
			}
		}
		public string PB0Functions
		{
			get => _pB0Functions;
			set
			{
				if (_pB0Functions == value) return;
				_pB0Functions = value;
				RaisePropertyChanged(nameof(PB0Functions));
				SetPinFunctions(ExtInt0Pin1, value);
			}
		}
		public string PB1Functions
		{
			get => _pB1Functions;
			set
			{
				if (_pB1Functions == value) return;
				_pB1Functions = value;
				RaisePropertyChanged(nameof(PB1Functions));
				SetPinFunctions("PB.1", value);
			}
		}
		public string PB2Functions
		{
			get => _pB2Functions;
			set
			{
				if (_pB2Functions == value) return;
				_pB2Functions = value;
				RaisePropertyChanged(nameof(PB2Functions));
				SetPinFunctions(Pwm2Pin1, value);
			}
		}
		public string PB3Functions
		{
			get => _pB3Functions;
			set
			{
				if (_pB3Functions == value) return;
				_pB3Functions = value;
				RaisePropertyChanged(nameof(PB3Functions));
				SetPinFunctions(Pwm1Pin1, value);
			}
		}
		public string PB4Functions
		{
			get => _pB4Functions;
			set
			{
				if (_pB4Functions == value) return;
				_pB4Functions = value;
				RaisePropertyChanged(nameof(PB4Functions));
				SetPinFunctions(Pwm1Pin2, value);
			}
		}
		public string PB5Functions
		{
			get => _pB5Functions;
			set
			{
				if (_pB5Functions == value) return;
				_pB5Functions = value;
				RaisePropertyChanged(nameof(PB5Functions));
				SetPinFunctions(Pwm2Pin2, value);
			}
		}
		public string PB6Functions
		{
			get => _pB6Functions;
			set
			{
				if (_pB6Functions == value) return;
				_pB6Functions = value;
				RaisePropertyChanged(nameof(PB6Functions));
				SetPinFunctions(Pwm2Pin3, value);
			}
		}
		public string PB7Functions
		{
			get => _pB7Functions;
			set
			{
				if (_pB7Functions == value) return;
				_pB7Functions = value;
				RaisePropertyChanged(nameof(PB7Functions));
				SetPinFunctions("PB.7", value);
			}
		}
		public string PC0Functions
		{
			get => _pC0Functions;
			set
			{
				if (_pC0Functions == value) return;
				_pC0Functions = value;
				RaisePropertyChanged(nameof(PC0Functions));
				// PC.0 and PC.1 receive the PB.5 and PB.4 texts when the ADC/PWM switch moves PWM2
				// and PWM1 onto port C.
				SetPinFunctions(Pwm2Pin2Switch, value);
			}
		}
		public string PC1Functions
		{
			get => _pC1Functions;
			set
			{
				if (_pC1Functions == value) return;
				_pC1Functions = value;
				RaisePropertyChanged(nameof(PC1Functions));
				SetPinFunctions(Pwm1Pin2Switch, value);
			}
		}
		/// <summary>
		/// Every location selector hands its change callback to the handler of the same name in
		/// Load; ExtInt2LocationVm gets none, so changing it rewrites no function text here.
		/// </summary>
		public CustomTwoOptionViewModel Pwm1LocationVm { get; } = new CustomTwoOptionViewModel();
		public CustomThreeOptionViewModel Pwm2LocationVm { get; } = new CustomThreeOptionViewModel();
		public CustomTwoOptionViewModel Pwm3LocationVm { get; } = new CustomTwoOptionViewModel();
		public CustomTwoOptionViewModel ExtInt0LocationVm { get; } = new CustomTwoOptionViewModel();
		public CustomTwoOptionViewModel ExtInt1LocationVm { get; } = new CustomTwoOptionViewModel();
		public CustomTwoOptionViewModel ExtInt2LocationVm { get; } = new CustomTwoOptionViewModel();
		public CustomTwoOptionViewModel ExtClkLocationVm { get; } = new CustomTwoOptionViewModel();

		public int PCColumn
		{
			get => _pCColumn;
			set
			{
				if (_pCColumn == value) return;
				_pCColumn = value;
				RaisePropertyChanged(nameof(PCColumn));
			}
		}
		public HorizontalAlignment PCHorizontalAlign
		{
			get => _pCHorizontalAlign;
			set
			{
				if (_pCHorizontalAlign == value) return;
				_pCHorizontalAlign = value;
				RaisePropertyChanged(nameof(PCHorizontalAlign));
			}
		}
		public Visibility PBFuncVisibility
		{
			get => _pBFuncVisibility;
			set
			{
				if (_pBFuncVisibility == value) return;
				_pBFuncVisibility = value;
				RaisePropertyChanged(nameof(PBFuncVisibility));
			}
		}
		public Visibility PinFunctionVisibility
		{
			get => _pinFunctionVisibility;
			set
			{
				if (_pinFunctionVisibility == value) return;
				_pinFunctionVisibility = value;
				RaisePropertyChanged(nameof(PinFunctionVisibility));
			}
		}
		public Visibility FunctionsColumnVisibility
		{
			get => _functionsColumnVisibility;
			set
			{
				if (_functionsColumnVisibility == value) return;
				_functionsColumnVisibility = value;
				RaisePropertyChanged(nameof(FunctionsColumnVisibility));
			}
		}
		/// <summary>
		/// Called near the end of ChangeLvrVoltageStatus, after the LVR table has been applied; it
		/// is null-checked, so leaving it unset is allowed.
		/// </summary>
		public System.Action ChangeMiddleLvrForegroundAction { get; set; }

		public Visibility EngineerControlVisibility
		{
			get => _engineerControlVisibility;
			set
			{
				if (_engineerControlVisibility == value) return;
				_engineerControlVisibility = value;
				RaisePropertyChanged(nameof(EngineerControlVisibility));
			}
		}
		/// <summary>
		/// The partner of each ADC/PWM pin: ticking PB.4 ticks PB.5 to the same value, and the same
		/// holds for PC.0 with PC.1.
		/// </summary>
		private Dictionary<string, List<string>> _forwardPinMapping = new Dictionary<string, List<string>>
		{
			{"PB.4", new List<string>{ "PB.5"} },
			{"PB.5", new List<string>{ "PB.4"} },
			{"PC.0", new List<string>{ "PC.1"} },
			{"PC.1", new List<string>{ "PC.0"} },
		};
		/// <summary>
		/// The opposite pair of each ADC/PWM pin: ticking PB.4 sets both PC.0 and PC.1 to the
		/// inverse, so only one pair is active at a time.
		/// </summary>
		private Dictionary<string, List<string>> _reversePinMapping = new Dictionary<string, List<string>>
		{
			{"PB.4", new List<string>{ "PC.0","PC.1"} },
			{"PB.5", new List<string>{ "PC.0","PC.1"} },
			{"PC.0", new List<string>{ "PB.4","PB.5"}},
			{"PC.1", new List<string>{ "PB.4","PB.5"}},
		};
		public HwOptionNy8BM72AViewModel(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false, bool isQuanenoEngineerMode = false) : base(maskRom, config, isEngineerMode, isQuanenoEngineerMode)
		{
		}
		/// <summary>
		/// The cast to NY8MaskRom is not checked, so every maskRom read below assumes _maskRom
		/// holds that type.
		/// </summary>
		protected override void Load(string filePath)
		{
			_isLoadProc = true;
			var maskRom = _maskRom as NY8MaskRom;

			base.Load(filePath);

			// Oscillator settings come from the mask ROM after base.Load; the divider panel
			// replaces the plain high IRC frequency control for this chip.
			OscFrequencyVm.InstructionClock = maskRom.InstructionClock;

			OscFrequencyVm.HighIrcFreqVisibility = Visibility.Collapsed;
			OscFrequencyVm.HighIrcFreqWithDividerVm.ControlVisibility = Visibility.Visible;
			OscFrequencyVm.HighIrcFreqWithDividerVm.FreqDivider = maskRom.FreqDivider;
			OscFrequencyVm.HighIrcFreqWithDividerVm.HighIrcFreq = maskRom.IrcFreq;
			OscFrequencyVm.DividerBorderVisibility = Visibility.Visible;

			// The LVR choices form a 5-by-2 grid, with the always-on option placed at column 0,
			// row 1.
			LvrVm.LvrColumnNum = 5;
			LvrVm.LvrRowNum = 2;
			LvrVm.AlwaysOnColumn = 0;
			LvrVm.AlwaysOnRow = 1;
			LvrVm.HaltModeOptionVisibility = Visibility.Visible;
			LvrVm.LvrVoltage = maskRom.LvrVoltage;

			// The LVR lookup keys on the IRC frequency for Ircx2 and on the crystal frequency
			// otherwise; PLL substitutes PLL4096Hz, which GetLvrConfig passes on to the base table
			// because PLL is not Ircx2.
			var irc = maskRom.HighOsc == OscMode.Ircx2 ? maskRom.IrcFreq : maskRom.HighXTFreq;
			if (maskRom.HighOsc == OscMode.PLL)
			{
				irc = IrcFreq.PLL4096Hz;
			}
			var lvrConfig = GetLvrConfig(maskRom.HighOsc, irc, maskRom.InstructionClock);
			// When the table supports LVR at this clock, the stored voltage is replaced by the
			// lowest supported voltage whenever CheckLvrVoltage accepts the pair.
			if (lvrConfig.DefaultLvr != LvrVoltage.NoSupport)
			{

				var lowestVoltage = GetLowestSupportedVoltage(lvrConfig);
				if (lowestVoltage != LvrVoltage.NoSupport && CheckLvrVoltage(maskRom.LvrVoltage, lowestVoltage))
				{
					LvrVm.LvrVoltage = lowestVoltage;
				}
			}
			// V_08 is kept only on chips that report Lvr48 support; otherwise it is raised to
			// V_10.
			if (LvrVm.LvrVoltage == LvrVoltage.V_08 && !maskRom.Supports(HardwareFunction.Lvr48))
			{
				LvrVm.LvrVoltage = LvrVoltage.V_10;
			}




			TriggerLevelVm.SchmitVisibility = Visibility.Visible;
			TriggerLevelVm.Schmit = maskRom.Schmit;
			TriggerLevelVm.VIH = maskRom.InputVoltageHighLevel;
			TriggerLevelVm.VIL = maskRom.InputVoltageLowLevel;
			TriggerLevelVm.PortText = string.Empty;
			TriggerLevelVm.MarginSchmit = new Thickness(5);
			TriggerLevelVm.MarginVIH = new Thickness(5);
			TriggerLevelVm.MarginVIL = new Thickness(5);

			// From here on, each VDD change re-runs the LVR table logic through
			// ChangeLvrVoltageStatus.
			VddVm.VddChanged = ChangeLvrVoltageStatus;

			// The PC pull-high keeps its default when the mask ROM has no entry for port C.
			if (maskRom.PinsPhr.TryGetValue(MicronPort.C, out PullHighR phr))
			{
				PcPullHighVm.PullHighStrength = phr;
			}
			PcPullHighVm.GroupHeaderText = PcPullHighStrengthText;

			BuildInCapVm.BuildInCap = maskRom.ELxtBuildInCap;
			BuildInCapVm.BuildInCapChanged = OnBuildInCapChanged;




			Pwm1LocationVm.HeaderText = Pwm1LocationHeader;
			Pwm1LocationVm.OptionOneText = Pwm1Pin1;
			Pwm1LocationVm.ControlVisibility = Visibility.Visible;
			// PWM1 offers option two by default; its caption is not set here, because
			// AdcPwmSelectionChanged writes PB.4 or PC.1 into OptionTwoText depending on the
			// active pair.
			Pwm1LocationVm.DefaultOption = OptionSelect.OptionTwo;
			Pwm1LocationVm.OptionChangedAction = Pwm1Changed;

			// PWM2 gets three choices: PB.2, PB.5 or PC.0 (caption set by AdcPwmSelectionChanged),
			// and PB.6, which is the default.
			Pwm2LocationVm.HeaderText = Pwm2LocationHeader;
			Pwm2LocationVm.OptionOneText = Pwm2Pin1;
			Pwm2LocationVm.OptionThreeText = Pwm2Pin3;
			Pwm2LocationVm.ControlVisibility = Visibility.Visible;
			Pwm2LocationVm.DefaultOption = OptionSelect.OptionThree;
			Pwm2LocationVm.OptionChangedAction = Pwm2Changed;

			Pwm3LocationVm.HeaderText = Pwm3LocationHeader;
			Pwm3LocationVm.OptionOneText = Pwm3Pin1;
			Pwm3LocationVm.OptionTwoText = Pwm3Pin2;
			Pwm3LocationVm.ControlVisibility = Visibility.Visible;
			Pwm3LocationVm.DefaultOption = OptionSelect.OptionTwo;
			Pwm3LocationVm.OptionChangedAction = Pwm3Changed;

			ExtInt0LocationVm.HeaderText = ExtInt0LocationHeader;
			ExtInt0LocationVm.OptionOneText = ExtInt0Pin1;
			ExtInt0LocationVm.OptionTwoText = ExtInt0Pin2;
			ExtInt0LocationVm.ControlVisibility = Visibility.Visible;
			ExtInt0LocationVm.DefaultOption = OptionSelect.OptionTwo;
			ExtInt0LocationVm.OptionChangedAction = Int0Changed;

			ExtInt1LocationVm.HeaderText = ExtInt1LocationHeader;
			ExtInt1LocationVm.OptionOneText = ExtInt1Pin1;
			ExtInt1LocationVm.OptionTwoText = ExtInt1Pin2;
			ExtInt1LocationVm.ControlVisibility = Visibility.Visible;
			ExtInt1LocationVm.DefaultOption = OptionSelect.OptionTwo;
			ExtInt1LocationVm.OptionChangedAction = Int1Changed;

			ExtInt2LocationVm.HeaderText = ExtInt2LocationHeader;
			ExtInt2LocationVm.OptionOneText = ExtInt2Pin1;
			ExtInt2LocationVm.OptionTwoText = ExtInt2Pin2;
			ExtInt2LocationVm.ControlVisibility = Visibility.Visible;
			ExtInt2LocationVm.DefaultOption = OptionSelect.OptionTwo;

			ExtClkLocationVm.HeaderText = ExtClkLocationHeader;
			ExtClkLocationVm.OptionOneText = ExtClkPin1;
			ExtClkLocationVm.OptionTwoText = ExtClkPin2;
			ExtClkLocationVm.ControlVisibility = Visibility.Visible;
			ExtClkLocationVm.DefaultOption = OptionSelect.OptionTwo;
			ExtClkLocationVm.OptionChangedAction = ExCki1Changed;

			// Assigning the package last replays every function-text handler with the options set
			// above; _isLoadProc is still true here so SSOP8 keeps the loaded ADC/PWM ticks.
			PackageType = maskRom.PackageType;

			_isLoadProc = false;
		}
		/// <summary>
		/// With a build-in cap selected, V_09 is replaced by ForceOldVdd and the Lvr16 option is
		/// turned off; with the cap disabled, the table rules are reapplied while the current
		/// voltage is kept.
		/// </summary>
		private void OnBuildInCapChanged()
		{
			if (BuildInCapVm.BuildInCap != ELxtBuildInCap.DISABLE)
			{
				if (LvrVm.LvrVoltage == LvrVoltage.V_09)
				{
					LvrVm.LvrVoltage = LvrVoltage.ForceOldVdd;
				}
				LvrVm.Lvr16Enable = false;
			}
			else
			{
				RestoreLvrVoltageStatus(LvrVm.LvrVoltage);
			}
		}
		/// <summary>
		/// The argument is read before ChangeLvrVoltageStatus runs, which may reset LvrVoltage to
		/// the table default; assigning it back keeps the user's voltage while the enable table and
		/// warning are refreshed.
		/// </summary>
		private void RestoreLvrVoltageStatus(LvrVoltage currentVoltage)
		{
			ChangeLvrVoltageStatus();
			LvrVm.LvrVoltage = currentVoltage;
		}
		private bool IsAllow2T()
		{
			return true;
		}

		/// <summary>
		/// After the base updates the timer source text, the cap control is enabled only for a
		/// CrystalX1 low oscillator; Ilrc32K reapplies the LVR rules without changing the voltage,
		/// and CrystalX1 selects the cap value cast from 7. Xin/Xout labels are then refreshed.
		/// </summary>
		protected override void GetInternalTimerSourceText()
		{
			base.GetInternalTimerSourceText();

			SetBuildInCapStatus();

			if (OscFrequencyVm.LowOsc == OscMode.Ilrc32K)
			{
				RestoreLvrVoltageStatus(LvrVm.LvrVoltage);
			}
			if (OscFrequencyVm.LowOsc == OscMode.CrystalX1)
			{
				BuildInCapVm.BuildInCap = (ELxtBuildInCap)7;
			}

			OscModeChanged();

		}
		private void SetBuildInCapStatus()
		{
			BuildInCapVm.IsEnable = OscFrequencyVm.LowOsc == OscMode.CrystalX1;
		}



		/// <summary>
		/// Turns on the controls this chip uses in the shared layout, including the 300 us startup
		/// option and the trigger-level group.
		/// </summary>
		protected override void LayoutChange()
		{
			IrCurrentVm.IsEnable = true;
			NoiseFilterVm.IsEnable = true;
			PaPullHighVm.ControlVisibility = Visibility.Visible;
			PbPullHighVm.ControlVisibility = Visibility.Visible;
			StartupTimeVm.LowestTimeTitle = "300 us";
			StartupTimeVm.LowTimeVisibility = Visibility.Visible;
			ExCkiSyncModeVm.ControlVisibility = Visibility.Visible;
			PowerOnClockVm.ControlVisibility = Visibility.Visible;
			ReadIoSourceVm.ControlVisibility = Visibility.Visible;
			Timer16BitModeVm.ControlVisibility = Visibility.Visible;
			Xtl32SpeedUpVm.ControlVisibility = Visibility.Visible;
			Timer0BorderVisibility = Visibility.Visible;
			TriggerLevelVm.ControlVisibility = Visibility.Visible;
	
		}
		/// <summary>
		/// The chip-specific fields are written to the mask ROM before base.Save; PinsPhr drops any
		/// port C entry before adding the new one, so the entry is replaced rather than added
		/// twice.
		/// </summary>
		protected override void Save(string filePath)
		{
			_maskRom.InputVoltageHighLevel = TriggerLevelVm.VIH;
			_maskRom.InputVoltageLowLevel = TriggerLevelVm.VIL;
			_maskRom.Schmit = TriggerLevelVm.Schmit;
			_maskRom.PinsPhr.Remove(MicronPort.C);
			_maskRom.PinsPhr.Add(MicronPort.C, PcPullHighVm.PullHighStrength);
			_maskRom.ELxtBuildInCap = BuildInCapVm.BuildInCap;

			base.Save(filePath);
			// The divider, IRC frequency and package type are written after base.Save returns.
			_maskRom.IrcFreq = OscFrequencyVm.HighIrcFreqWithDividerVm.HighIrcFreq;
			_maskRom.FreqDivider = OscFrequencyVm.HighIrcFreqWithDividerVm.FreqDivider;
			_maskRom.PackageType = PackageType;

		}
		/// <summary>
		/// Restores the location selectors from the per-pin flags of the mask ROM after the base
		/// has built the IoModel rows; each pin is compared by its "Port.Feet" string, such as
		/// "PB.3".
		/// </summary>
		protected override void CreateIoModelGroup(NY8MaskRom maskRom)
		{
			base.CreateIoModelGroup(maskRom);

			string portC = string.Empty;

			foreach (var pin in maskRom.Pins)
			{
				var quanenoPin = pin as NY8MicronPin;
				if (quanenoPin != null)
				{
					var portFeet = $"{quanenoPin.Port.GetPortString()}.{quanenoPin.Feet}";
					if (portFeet == $"PA.0")
					{
						SetPinFunctions(portFeet, "AIN0/VREFH");
					}
					// One flag decides each two-way selector: PWM output on PB.3 means option one
					// and anything else means option two, and the same holds for PA.7, PB.0, PB.1
					// and PA.1.
					if (portFeet == Pwm1Pin1)
					{
						Pwm1LocationVm.Option = quanenoPin.PwmOutput == OptionSwitch.Enable ? OptionSelect.OptionOne : OptionSelect.OptionTwo;
					}
					if (portFeet == Pwm3Pin1)
					{
						Pwm3LocationVm.Option = quanenoPin.PwmOutput == OptionSwitch.Enable ? OptionSelect.OptionOne : OptionSelect.OptionTwo;
					}
					if (portFeet == ExtInt0Pin1)
					{
						ExtInt0LocationVm.Option = quanenoPin.ExtIntInput == OptionSwitch.Enable ? OptionSelect.OptionOne : OptionSelect.OptionTwo;
					}
					if (portFeet == ExtInt1Pin1)
					{
						ExtInt1LocationVm.Option = quanenoPin.ExtIntInput == OptionSwitch.Enable ? OptionSelect.OptionOne : OptionSelect.OptionTwo;
					}
					if (portFeet == ExtInt2Pin2)
					{
						ExtInt2LocationVm.Option = quanenoPin.ExtIntInput == OptionSwitch.Enable ? OptionSelect.OptionTwo : OptionSelect.OptionOne;
						SetPinFunctions(portFeet, "INT2/RSTb");
					}
					if (portFeet == ExtClkPin1)
					{
						ExtClkLocationVm.Option = quanenoPin.ExtClkInput == OptionSwitch.Enable ? OptionSelect.OptionOne : OptionSelect.OptionTwo;
					}
					// The last pin in Pins order among PB.2, PB.5 and PB.6 with PWM output enabled
					// wins; if none is enabled, portC stays empty and the switch below falls to
					// its default of option three.
					if (portFeet == Pwm2Pin1 || portFeet == Pwm2Pin2 || portFeet == Pwm2Pin3)
					{
						if (quanenoPin.PwmOutput == OptionSwitch.Enable)
						{
							portC = portFeet;
						}
					}
				}
			}

			if (portC != null)
			{
				switch (portC)
				{
					case Pwm2Pin1:
						Pwm2LocationVm.Option = OptionSelect.OptionOne;
						break;
					case Pwm2Pin2:
						Pwm2LocationVm.Option = OptionSelect.OptionTwo;
						break;
					default:
						Pwm2LocationVm.Option = OptionSelect.OptionThree;
						break;
				}
			}
		}
		/// <summary>
		/// The ADC/PWM pair flag is taken from the PB.4 row alone, since AdcPwmSelectionChanged
		/// keeps the four rows in step.
		/// </summary>
		protected override void SaveIoModelGroup()
		{
			base.SaveIoModelGroup();

			foreach (IoModel item in IoModelGroup)
			{
				if (item.PinName == Pwm1Pin2)
				{
					_maskRom.AdcPwmAtPB45 = item.AdcPwmEnable ? OptionSwitch.Enable : OptionSwitch.Disable;
					break;
				}
			}

			// Each selector enables its flag on exactly one pin and disables it on the others;
			// PA.2 gets two flags, PWM output from PWM3 option two and clock input from EX_CKI1
			// option two.
			foreach (var pin in _maskRom.Pins)
			{
				var quanenoPin = pin as NY8MicronPin;
				if (quanenoPin != null)
				{
					if (quanenoPin.Port == MicronPort.B && quanenoPin.Feet == 3)
					{
						quanenoPin.PwmOutput = Pwm1LocationVm.Option == OptionSelect.OptionOne ? OptionSwitch.Enable : OptionSwitch.Disable;
					}
					if (quanenoPin.Port == MicronPort.B && quanenoPin.Feet == 4)
					{
						quanenoPin.PwmOutput = Pwm1LocationVm.Option == OptionSelect.OptionTwo ? OptionSwitch.Enable : OptionSwitch.Disable;
					}
					if (quanenoPin.Port == MicronPort.B && quanenoPin.Feet == 2)
					{
						quanenoPin.PwmOutput = Pwm2LocationVm.Option == OptionSelect.OptionOne ? OptionSwitch.Enable : OptionSwitch.Disable;
					}
					if (quanenoPin.Port == MicronPort.B && quanenoPin.Feet == 5)
					{
						quanenoPin.PwmOutput = Pwm2LocationVm.Option == OptionSelect.OptionTwo ? OptionSwitch.Enable : OptionSwitch.Disable;
					}
					if (quanenoPin.Port == MicronPort.B && quanenoPin.Feet == 6)
					{
						quanenoPin.PwmOutput = Pwm2LocationVm.Option == OptionSelect.OptionThree ? OptionSwitch.Enable : OptionSwitch.Disable;
					}
					if (quanenoPin.Port == MicronPort.A && quanenoPin.Feet == 7)
					{
						quanenoPin.PwmOutput = Pwm3LocationVm.Option == OptionSelect.OptionOne ? OptionSwitch.Enable : OptionSwitch.Disable;
					}
					if (quanenoPin.Port == MicronPort.A && quanenoPin.Feet == 2)
					{
						quanenoPin.PwmOutput = Pwm3LocationVm.Option == OptionSelect.OptionTwo ? OptionSwitch.Enable : OptionSwitch.Disable;
					}
					if (quanenoPin.Port == MicronPort.B && quanenoPin.Feet == 0)
					{
						quanenoPin.ExtIntInput = ExtInt0LocationVm.Option == OptionSelect.OptionOne ? OptionSwitch.Enable : OptionSwitch.Disable;
					}
					if (quanenoPin.Port == MicronPort.A && quanenoPin.Feet == 4)
					{
						quanenoPin.ExtIntInput = ExtInt0LocationVm.Option == OptionSelect.OptionTwo ? OptionSwitch.Enable : OptionSwitch.Disable;
					}
					if (quanenoPin.Port == MicronPort.B && quanenoPin.Feet == 1)
					{
						quanenoPin.ExtIntInput = ExtInt1LocationVm.Option == OptionSelect.OptionOne ? OptionSwitch.Enable : OptionSwitch.Disable;
					}
					if (quanenoPin.Port == MicronPort.A && quanenoPin.Feet == 3)
					{
						quanenoPin.ExtIntInput = ExtInt1LocationVm.Option == OptionSelect.OptionTwo ? OptionSwitch.Enable : OptionSwitch.Disable;
					}
					if (quanenoPin.Port == MicronPort.A && quanenoPin.Feet == 5)
					{
						quanenoPin.ExtIntInput = ExtInt2LocationVm.Option == OptionSelect.OptionTwo ? OptionSwitch.Enable : OptionSwitch.Disable;
					}
					if (quanenoPin.Port == MicronPort.A && quanenoPin.Feet == 1)
					{
						quanenoPin.ExtClkInput = ExtClkLocationVm.Option == OptionSelect.OptionOne ? OptionSwitch.Enable : OptionSwitch.Disable;
					}
					if (quanenoPin.Port == MicronPort.A && quanenoPin.Feet == 2)
					{
						quanenoPin.ExtClkInput = ExtClkLocationVm.Option == OptionSelect.OptionTwo ? OptionSwitch.Enable : OptionSwitch.Disable;
					}
				}
			}
		}
		/// <summary>
		/// Fills chip-specific columns of one IoModel row during load: which sink columns are
		/// visible, whether the ADC/PWM checkbox is shown and ticked, and the current drive/sink
		/// type.
		/// </summary>
		protected override void CustomLoadIoModel(IoModel model, NY8MicronPin pin, List<MicronPinFunction> functionList)
		{
			model.SmallSinkVisibility = Visibility.Collapsed;
			model.SmallDriveSinkVisibility = Visibility.Visible;
			model.UltraDriveSinkVisibility = Visibility.Collapsed;
			model.UltraDriveLargeSinkVisibility = Visibility.Collapsed;
			// Pins supporting constant sink show the small-sink column instead of the small
			// drive-sink column.
			if (pin.Supports(MicronPinFunction.PB0_3_2_1_ConstantSink))
			{
				model.SmallSinkVisibility = Visibility.Visible;
				model.SmallDriveSinkVisibility = Visibility.Collapsed;
			}
			// The ultra-sink capability is shown in the large variant for port A pins and the
			// normal variant for other ports.
			if (pin.Supports(MicronPinFunction.PAPBPinSink_UltraSink2on1or48x48mmSink))
			{
				if (pin.Port == MicronPort.A)
				{
					model.UltraDriveSinkVisibility = Visibility.Collapsed;
					model.UltraDriveLargeSinkVisibility = Visibility.Visible;
				}
				else
				{
					model.UltraDriveSinkVisibility = Visibility.Visible;
					model.UltraDriveLargeSinkVisibility = Visibility.Collapsed;
				}
			}
			// On the four ADC/PWM pins the PB pair is ticked when AdcPwmAtPB45 is Enable and the
			// PC pair otherwise; the callback then runs once so partner rows, PWM captions and
			// texts match.
			if (model.PinName == Pwm1Pin2 || model.PinName == Pwm2Pin2 || model.PinName == Pwm2Pin2Switch || model.PinName == Pwm1Pin2Switch)
			{
				model.AdcPwmVisibility = Visibility.Visible;
				if (model.PinName == Pwm1Pin2 || model.PinName == Pwm2Pin2)
				{
					model.AdcPwmEnable = _maskRom.AdcPwmAtPB45 == OptionSwitch.Enable;
				}
				else
				{
					model.AdcPwmEnable = _maskRom.AdcPwmAtPB45 == OptionSwitch.Disable;
				}
				model.AdcPwmSelectionChanged = AdcPwmSelectionChanged;
				AdcPwmSelectionChanged(model);
			}
			else
			{
				model.AdcPwmVisibility = Visibility.Collapsed;
			}



			// When several sink flags are set, the later check wins, so the order of precedence is
			// Small, then LargeDriveSink, Constant, and Ultra.
			if (pin.UltraSink == OptionSwitch.Enable)
			{
				model.DriveSinkType = DriveSinkType.Ultra;
			}
			if (pin.ConstantSink == OptionSwitch.Enable)
			{
				model.DriveSinkType = DriveSinkType.Constant;
			}
			if (pin.LargeSink == OptionSwitch.Enable)
			{
				model.DriveSinkType = DriveSinkType.LargeDriveSink;
			}
			if (pin.SmallSink == OptionSwitch.Enable)
			{
				model.DriveSinkType = DriveSinkType.Small;
			}
		}
		/// <summary>
		/// Exactly one sink flag is enabled for the chosen type, and all four are disabled when the
		/// type is None.
		/// </summary>
		protected override void CustomSaveIoModel(IoModel model, NY8MicronPin pin)
		{
			pin.UltraSink = model.DriveSinkType == DriveSinkType.Ultra ? OptionSwitch.Enable : OptionSwitch.Disable;
			pin.ConstantSink = model.DriveSinkType == DriveSinkType.Constant ? OptionSwitch.Enable : OptionSwitch.Disable;
			pin.LargeSink = model.DriveSinkType == DriveSinkType.LargeDriveSink ? OptionSwitch.Enable : OptionSwitch.Disable;
			pin.SmallSink = model.DriveSinkType == DriveSinkType.Small ? OptionSwitch.Enable : OptionSwitch.Disable;
		}

		/// <summary>
		/// Cell clicks are routed by header text: a header starting with "Small" or "Ultra" toggles
		/// between that sink type and None, while "ADC / PWM" flips the checkbox; hidden or locked
		/// cells do nothing.
		/// </summary>
		protected override void CustomCellChanged(IoModel item, object header)
		{
			if (header.ToString().Trim().StartsWith("Small"))
			{
				if (item.SmallSinkVisibility != Visibility.Visible && item.SinkDriveVisibility != Visibility.Visible) return;
				item.DriveSinkType = item.DriveSinkType == DriveSinkType.Small ? DriveSinkType.None : DriveSinkType.Small;

			}
			if (header.ToString().Equals("ADC / PWM"))
			{
				if (item.AdcPwmVisibility != Visibility.Visible || item.IsAdcPwmEnabled == false) return;
				// Setting AdcPwmEnable is expected to trigger AdcPwmSelectionChanged through the
				// callback set in CustomLoadIoModel.
				item.AdcPwmEnable = !item.AdcPwmEnable;
			}

			if (header.ToString().StartsWith("Ultra"))
			{
				if (item.UltraDriveSinkVisibility != Visibility.Visible && item.UltraDriveLargeSinkVisibility != Visibility.Visible) return;
				item.DriveSinkType = item.DriveSinkType == DriveSinkType.Ultra ? DriveSinkType.None : DriveSinkType.Ultra;
			}
			
		}

		/// <summary>
		/// Recomputes oscillator-dependent LVR, 2T and divider state: for Ircx2 the voltage table
		/// is picked by chip Id and IRC frequency, and other oscillators defer to the base
		/// implementation.
		/// </summary>
		protected override void ChangeLvrVoltageStatus()
		{


			PowerOnClockVm.HighFreqText = GetHighFrequencyString(OscFrequencyVm.HighOsc);

			// ERT and PLL clocks force the build-in cap off and reset the IRC selection to
			// Freq90112 with divider Div4.
			if (OscFrequencyVm.HighOsc == OscMode.Ertx2 || OscFrequencyVm.HighOsc == OscMode.PLL)
			{
				BuildInCapVm.BuildInCap = ELxtBuildInCap.DISABLE;
				OscFrequencyVm.HighIrcFreqWithDividerVm.HighIrcFreq = IrcFreq.Freq90112;
				OscFrequencyVm.HighIrcFreqWithDividerVm.FreqDivider = FrequencyDivider.Div4;
			}

			OscFrequencyVm.Enable2T = Is2TEnable();
			// A 2T instruction clock falls back to 4T whenever 2T is not allowed.
			if (OscFrequencyVm.Enable2T == false && OscFrequencyVm.InstructionClock == InstructionClockSelection.MainClock_2T)
			{
				OscFrequencyVm.InstructionClock = InstructionClockSelection.MainClock_4T;
			}


			// The frequency and divider selectors are editable only with the Ircx2 high
			// oscillator.
			OscFrequencyVm.HighIrcFreqWithDividerVm.FrequencyIsEnable = OscFrequencyVm.HighOsc == OscMode.Ircx2;
			OscFrequencyVm.HighIrcFreqWithDividerVm.DividerIsEnable = OscFrequencyVm.HighOsc == OscMode.Ircx2;




			if (OscFrequencyVm.HighOsc == OscMode.Ircx2)
			{
				OscFrequencyVm.HighCrystal = IrcFreq.Crystal32K;
				// A chip without an IRC table returns here, which also skips the 2T block, the
				// foreground action and OscModeChanged at the end.
				if (LvrIrcTableMapping.TryGetValue(_maskRom.Id, out Dictionary<IrcFreq, LvrConfig[]> lvrTable) == false) return;

				if (lvrTable.TryGetValue(OscFrequencyVm.HighIrcFreqWithDividerVm.HighIrcFreq, out LvrConfig[] freqConfig))
				{
					// Each frequency row holds two entries per divider, 2T first then 4T. For
					// example, a divider whose integer value is 2 with a 4T clock reads entry
					// 2*2+1 = 5.
					var index = ((int)OscFrequencyVm.HighIrcFreqWithDividerVm.FreqDivider * 2) + (OscFrequencyVm.InstructionClock == InstructionClockSelection.MainClock_4T ? 1 : 0);
					var config = freqConfig[index];
					LvrVm.SetLvrEnable(config.EnableTable);
					LvrVm.LvrVoltage = config.DefaultLvr;
					LvrVm.DefaultVoltage = config.DefaultLvr;
					LvrVm.WarningVoltage = config.WarningLvr;
				}
				else
				{
					// Without a table row, all eleven LVR options are enabled except the first one
					// for Freq16384 at 2T, and the voltage goes to ForceOldVdd with no default.
					bool[] flags = { true, true, true, true, true, true, true, true, true, true, true };
					if (OscFrequencyVm.HighIrcFreq == IrcFreq.Freq16384 && OscFrequencyVm.InstructionClock == InstructionClockSelection.MainClock_2T)
					{
						flags[0] = false;
					}
					LvrVm.SetLvrEnable(flags);
					LvrVm.LvrVoltage = LvrVoltage.ForceOldVdd;
					LvrVm.DefaultVoltage = 0;
				}
				OscFrequencyVm.HighIrcFreqWithDividerVm.HighIRCFrequencyText = GetHighIRCFrequencyText();
			}
			else
			{
				base.ChangeLvrVoltageStatus();

			}


			if (IsAllow2T() == false)
			{
				OscFrequencyVm.Enable2T = false;
				if (OscFrequencyVm.InstructionClock == InstructionClockSelection.MainClock_2T)
				{
					OscFrequencyVm.InstructionClock = InstructionClockSelection.MainClock_4T;
				}
			}
			else
			{
				OscFrequencyVm.Enable2T = true;
			}



			// The foreground action and the Xin/Xout refresh run after the LVR state settles so
			// they read the final values.
			ChangeMiddleLvrForegroundAction?.Invoke();
			OscModeChanged();

		}
		/// <summary>
		/// Returns the LVR table entry for a clock; only Ircx2 uses this chip's table, and a
		/// missing chip or frequency gives a NoSupport config.
		/// </summary>
		protected override LvrConfig GetLvrConfig(OscMode mode, IrcFreq freq, InstructionClockSelection instructionClock)
		{
			Dictionary<IrcFreq, LvrConfig[]> table;
			if (mode == OscMode.Ircx2)
			{
				if (LvrIrcTableMapping.TryGetValue(_maskRom.Id, out table) == false)
				{
					return new LvrConfig(LvrVoltage.NoSupport, null, true);
				}
			}
			else
			{
				return base.GetLvrConfig(mode, freq, instructionClock);
			}

			if (table.TryGetValue(freq, out var lvrConfig))
			{
				// The index uses the divider stored in the mask ROM rather than the divider view
				// model, in the same two-entries-per-divider layout as ChangeLvrVoltageStatus.
				var index = (int)_maskRom.FreqDivider * 2 + (instructionClock == InstructionClockSelection.MainClock_4T ? 1 : 0);
				return lvrConfig[index];
			}

			return new LvrConfig(LvrVoltage.NoSupport, null, true);

		}
		/// <summary>
		/// Builds the "= value unit" caption for the divided IRC clock, or an empty string for a
		/// divider or frequency not listed. For example, Freq90112 maps to 16.0 MHz and Div4 gives
		/// "= 4 MHz", while Freq79360 at 13.6 MHz with Div16 gives 0.85, shown as "= 850 KHz".
		/// </summary>
		private string GetHighIRCFrequencyText()
		{
			int dividerValue = 0;
			double ircFrequencyMhz = 0;
			switch (OscFrequencyVm.HighIrcFreqWithDividerVm.FreqDivider)
			{
				case FrequencyDivider.Div1:
					dividerValue = 1;
					break;
				case FrequencyDivider.Div2:
					dividerValue = 2;
					break;
				case FrequencyDivider.Div4:
					dividerValue = 4;
					break;
				case FrequencyDivider.Div8:
					dividerValue = 8;
					break;
				case FrequencyDivider.Div16:
					dividerValue = 16;
					break;
				default:
					return string.Empty;
			}
			switch (OscFrequencyVm.HighIrcFreqWithDividerVm.HighIrcFreq)
			{
				case IrcFreq.Freq79360:
					ircFrequencyMhz = 13.6;
					break;
				case IrcFreq.Freq82944:
					ircFrequencyMhz = 14.4;
					break;
				case IrcFreq.Freq90112:
					ircFrequencyMhz = 16.0;
					break;
				case IrcFreq.Freq102912:
					ircFrequencyMhz = 19.2;
					break;
				case IrcFreq.Freq133120:
					ircFrequencyMhz = 20.8;
					break;

				default:
					return string.Empty;
			}



			double math = ircFrequencyMhz / dividerValue;

			string unit = "MHz";

			if (math < 1)
			{
				math = math * 1000;
				unit = "KHz";
			}

			return string.Format("= {0} {1}", math, unit);
		}
		private bool Is2TEnable()
		{
			return true;
		}

		/// <summary>
		/// Keeps the four ADC/PWM rows consistent after one is toggled: its partner copies the
		/// value and the opposite pair gets the inverse. Ticking PB.4 therefore ticks PB.5 and
		/// unticks PC.0 and PC.1. Pins outside both mappings return at once.
		/// </summary>
		private void AdcPwmSelectionChanged(IoModel model)
		{
			if (_forwardPinMapping.TryGetValue(model.PinName, out var forwardTargetPin) == false) return;
			if (_reversePinMapping.TryGetValue(model.PinName, out var reverseTargetPin) == false) return;
			foreach (var targetPin in forwardTargetPin)
			{
				foreach (var pin in IoModelGroup)
				{
					if (pin.PinName == targetPin)
					{
						pin.AdcPwmEnable = model.AdcPwmEnable;
						break;
					}
				}
			}
			foreach (var targetPin in reverseTargetPin)
			{
				foreach (var pin in IoModelGroup)
				{
					if (pin.PinName == targetPin)
					{
						pin.AdcPwmEnable = !model.AdcPwmEnable;
						break;
					}
				}
			}


			// On PB.4 and PB.5, analog input and sink follow the checkbox, a disabled sink is
			// reset to Normal, and the PWM1 and PWM2 second-option captions name the PB pins when
			// ticked and the PC pins when not.
			foreach (var pin in IoModelGroup)
			{
				if (pin.PinName == Pwm1Pin2 || pin.PinName == Pwm2Pin2)
				{
					pin.IsAnalogInputEnabled = pin.AdcPwmEnable;
					pin.IsSinkEnable = pin.AdcPwmEnable;
					if (pin.IsSinkEnable == false)
					{
						pin.SinkType = SinkType.Normal;
					}
					Pwm1LocationVm.OptionTwoText = pin.AdcPwmEnable ? Pwm1Pin2 : Pwm1Pin2Switch;
					Pwm2LocationVm.OptionTwoText = pin.AdcPwmEnable ? Pwm2Pin2 : Pwm2Pin2Switch;
				}
			}
			// AdcPwmChanged then moves the function texts onto whichever pair is now active.
			AdcPwmChanged();
		}
		/// <summary>
		/// Adds PWM1 to the selected pin and removes it from the other; row 12's ADC/PWM tick
		/// decides whether the second location's text is PB4Functions or PC1Functions.
		/// </summary>
		private void Pwm1Changed()
		{
			if (Pwm1LocationVm.Option == OptionSelect.OptionOne)
			{
				PB3Functions = AddFunction(PB3Functions, "PWM1");
				if (IoModelGroup[12].AdcPwmEnable)
				{
					PB4Functions = RemoveFunction(PB4Functions, "PWM1");
				}
				else
				{
					PC1Functions = RemoveFunction(PC1Functions, "PWM1");
				}
			}
			else
			{
				if (IoModelGroup[12].AdcPwmEnable)
				{
					PB4Functions = AddFunction(PB4Functions, "PWM1");
				}
				else
				{
					PC1Functions = AddFunction(PC1Functions, "PWM1");
				}
				PB3Functions = RemoveFunction(PB3Functions, "PWM1");
			}
		}
		/// <summary>
		/// Three-way version of the PWM1 logic: PWM2 goes to PB.2, to PB.5 or PC.0 depending on row
		/// 13's tick, or to PB.6, and is removed from the other two.
		/// </summary>
		private void Pwm2Changed()
		{
			if (Pwm2LocationVm.Option == OptionSelect.OptionOne)
			{
				PB2Functions = AddFunction(PB2Functions, "PWM2");
				if (IoModelGroup[13].AdcPwmEnable)
				{
					PB5Functions = RemoveFunction(PB5Functions, "PWM2");
				}
				else
				{
					PC0Functions = RemoveFunction(PC0Functions, "PWM2");
				}
				PB6Functions = RemoveFunction(PB6Functions, "PWM2");
			}
			else if (Pwm2LocationVm.Option == OptionSelect.OptionTwo)
			{
				PB2Functions = RemoveFunction(PB2Functions, "PWM2");
				if (IoModelGroup[13].AdcPwmEnable)
				{
					PB5Functions = AddFunction(PB5Functions, "PWM2");
				}
				else
				{
					PC0Functions = AddFunction(PC0Functions, "PWM2");
				}
				PB6Functions = RemoveFunction(PB6Functions, "PWM2");
			}
			else
			{
				PB2Functions = RemoveFunction(PB2Functions, "PWM2");
				if (IoModelGroup[13].AdcPwmEnable)
				{
					PB5Functions = RemoveFunction(PB5Functions, "PWM2");
				}
				else
				{
					PC0Functions = RemoveFunction(PC0Functions, "PWM2");
				}
				PB6Functions = AddFunction(PB6Functions, "PWM2");
			}
		}
		private void Pwm3Changed()
		{
			if (Pwm3LocationVm.Option == OptionSelect.OptionOne)
			{
				PA7Functions = AddFunction(PA7Functions, "PWM3");
				PA2Functions = RemoveFunction(PA2Functions, "PWM3");
			}
			else
			{
				PA7Functions = RemoveFunction(PA7Functions, "PWM3");
				PA2Functions = AddFunction(PA2Functions, "PWM3");
			}
		}
		/// <summary>
		/// INT0 is listed on PB.0 for option one and on PA.4 otherwise, and removed from the other
		/// pin; Int1Changed does the same for PB.1 and PA.3.
		/// </summary>
		private void Int0Changed()
		{
			if (ExtInt0LocationVm.Option == OptionSelect.OptionOne)
			{
				PB0Functions = AddFunction(PB0Functions, "INT0");
				PA4Functions = RemoveFunction(PA4Functions, "INT0");
			}
			else
			{
				PB0Functions = RemoveFunction(PB0Functions, "INT0");
				PA4Functions = AddFunction(PA4Functions, "INT0");
			}
		}
		private void Int1Changed()
		{
			if (ExtInt1LocationVm.Option == OptionSelect.OptionOne)
			{
				PB1Functions = AddFunction(PB1Functions, "INT1");
				PA3Functions = RemoveFunction(PA3Functions, "INT1");
			}
			else
			{
				PB1Functions = RemoveFunction(PB1Functions, "INT1");
				PA3Functions = AddFunction(PA3Functions, "INT1");
			}
		}
		/// <summary>
		/// EX_CKI1 is listed on PA.1 for option one and on PA.2 otherwise.
		/// </summary>
		private void ExCki1Changed()
		{
			if (ExtClkLocationVm.Option == OptionSelect.OptionOne)
			{
				PA1Functions = AddFunction(PA1Functions, "EX_CKI1");
				PA2Functions = RemoveFunction(PA2Functions, "EX_CKI1");
			}
			else
			{
				PA1Functions = RemoveFunction(PA1Functions, "EX_CKI1");
				PA2Functions = AddFunction(PA2Functions, "EX_CKI1");
			}
		}
		/// <summary>
		/// Small IR current puts IR on PB.1 and allows sinking on the PA.3 row; any other current
		/// puts LIR on PA.3 and locks that row to a Large sink.
		/// </summary>
		protected override void IrCurrentChanged()
		{
			if (IrCurrentVm.IrCurrent == PwmCurrent.Small)
			{
				IoModelGroup[PA3Index].IsSinkEnable = true;
				PB1Functions = AddFunction(PB1Functions, "IR");
				PA3Functions = RemoveFunction(PA3Functions, "LIR");
			}
			else
			{
				IoModelGroup[PA3Index].SinkType = SinkType.Large;
				IoModelGroup[PA3Index].IsSinkEnable = false;
				PB1Functions = RemoveFunction(PB1Functions, "IR");
				PA3Functions = AddFunction(PA3Functions, "LIR");
			}
		}
		/// <summary>
		/// Xin and Xout are shown on PA.6 and PA.7 while an ERT high oscillator or a CrystalX1 low
		/// oscillator is selected.
		/// </summary>
		private void OscModeChanged()
		{
			if (OscFrequencyVm.HighOsc == OscMode.Ertx2 || OscFrequencyVm.LowOsc == OscMode.CrystalX1)
			{
				PA6Functions = AddFunction(PA6Functions, "Xin");
				PA7Functions = AddFunction(PA7Functions, "Xout");
			}
			else
			{
				PA6Functions = RemoveFunction(PA6Functions, "Xin");
				PA7Functions = RemoveFunction(PA7Functions, "Xout");
			}
		}
		/// <summary>
		/// Does nothing until at least 18 IoModel rows exist. If row 12 is ticked and PC1 still
		/// holds text, the PC texts move to PB4/PB5; if row 16 is ticked and PB5 holds text, the PB
		/// texts move to PC0/PC1. The non-empty checks stop a second call from moving texts back.
		/// </summary>
		private void AdcPwmChanged()
		{
			if (IoModelGroup.Count < 18) return;

			if (IoModelGroup[12].AdcPwmEnable && string.IsNullOrEmpty(PC1Functions) == false)
			{

				PB4Functions = PC1Functions;
				PB5Functions = PC0Functions;
				PC0Functions = string.Empty;
				PC1Functions = string.Empty;
			}
			else if (IoModelGroup[16].AdcPwmEnable && string.IsNullOrEmpty(PB5Functions) == false)
			{
				PC0Functions = PB5Functions;
				PC1Functions = PB4Functions;
				PB4Functions = string.Empty;
				PB5Functions = string.Empty;

			}
		}

		/// <summary>
		/// Containment is a substring test, so a name already present is not added twice. For
		/// example, adding "PWM1" to "AIN8/T1OUT" gives "AIN8/T1OUT/PWM1".
		/// </summary>
		internal string AddFunction(string orgString, string function)
		{
			if (orgString.Contains(function)) return orgString;
			if (string.IsNullOrEmpty(orgString)) return function;
			return orgString += "/" + function;
		}
		/// <summary>
		/// Removes every occurrence of the name, then trims one trailing slash and folds "//" into
		/// "/". For example, "AIN8/T1OUT/PWM1" becomes "AIN8/T1OUT", and "AIN1/EX_CKI1/X" becomes
		/// "AIN1/X".
		/// </summary>
		internal string RemoveFunction(string orgString, string function)
		{
			var orgStringValue = orgString.Replace(function, "");
			if (orgStringValue.EndsWith("/"))
			{
				orgStringValue = orgStringValue.Substring(0, orgStringValue.Length - 1);
			}
			if (orgStringValue.Contains("//"))
			{
				orgStringValue = orgStringValue.Replace("//", "/");
			}
			return orgStringValue;
		}
		/// <summary>
		/// Writes the text only into the first row whose PinName matches; an unknown pin name
		/// changes nothing.
		/// </summary>
		internal void SetPinFunctions(string pinName, string functions)
		{
			foreach (var item in IoModelGroup)
			{
				if (item.PinName == pinName)
				{
					item.Functions = functions;
					break;
				}
			}
		}


		/// <summary>
		/// For each of the four ADC/PWM pins, this sets whether the checkbox can be edited. The PC
		/// pins are ticked to isAdcPwmAtPC01 and the PB pins to its inverse. Ticks are left alone
		/// only for SSOP8 while Load is running.
		/// </summary>
		private void SetAdcPwmStatus(bool isAdcPwmEnabled, bool isAdcPwmAtPC01)
		{
			foreach (var adcPwmPin in AdcPwmPins)
			{
				foreach (var item in IoModelGroup)
				{
					if (adcPwmPin == item.PinName)
					{
						item.IsAdcPwmEnabled = isAdcPwmEnabled;
						if (_packageType == PackageType.SSOP8 && !_isLoadProc || _packageType != PackageType.SSOP8)
						{
							item.AdcPwmEnable = adcPwmPin.StartsWith("PC") ? isAdcPwmAtPC01 : !isAdcPwmAtPC01;
						}

						break;
					}
				}
			}
		}

		/// <summary>
		/// The four pins that carry the ADC/PWM checkbox, matched by name against IoModel rows in
		/// SetAdcPwmStatus.
		/// </summary>
		private static List<string> AdcPwmPins = new List<string>()
	{
		"PB.4",
		"PB.5",
		"PC.0",
		"PC.1",
	};

	}
}
