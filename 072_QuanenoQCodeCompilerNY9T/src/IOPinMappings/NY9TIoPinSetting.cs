/*
 * Turns user requests into pin claims for the NY9T target. Callers record requests and per-pin
 * settings, then call the inherited Allocate. DoAllocate claims free pins in target order, first
 * touch, then direct input, then user outputs. After that, PopulatePinSetting pairs the i-th
 * claimed input or output pin with the i-th user setting and gives the default setting to any pin
 * without one.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.NY9T.Model;
using QCode = Quaneno.QCode;
using CoreM = Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY9T.IOPinMappings {

	class NY9TIoPinSetting : AbstractIoSetting {
		#region target body setting requests
		public override CoreM.PullHighR PullHighResistor { get; set; } = CoreM.PullHighR.WO_R;
		#endregion target body setting requests

		#region user specials
		internal NY9TIoPinSetting() {
		}

		/// <summary>
		/// With no pin given, the usage is still recorded, with a null name. SetPinSetting skips
		/// null names.
		/// </summary>
		public override void ReservePin(QCode.SpecialUsage usage, QCode.PinName pin = null) {
			base.ReservePin(usage, pin);
		}

		/// <summary>
		/// Stores the count only. It is read when DoAllocate runs.
		/// </summary>
		public void RequestDirectInputPins(int directInputPinCount) {
			RequestedDirectInputPinCount = directInputPinCount;
		}

		public void RequestTouchPinCount(int pinCount) {
			RequestedTouchPinCount = pinCount;
		}

		public void RequestMatrixPins(int matrixInputPinCount, int matrixOutputPinCount) {
			RequestedMatrixInputPinCount = matrixInputPinCount;
			RequestedMatrixOutputPinCount = matrixOutputPinCount;
		}

		public void EnableMatrixGndScanline() {
			MatrixUseGnd = true;
		}

		public int RequestedTouchPinCount { get; private set; }

		public int RequestedDirectInputPinCount { get; private set; }

		public int RequestedMatrixInputPinCount { get; private set; }

		public int RequestedMatrixOutputPinCount { get; private set; }

		public bool MatrixUseGnd { get; private set; }
		#endregion user specials

		#region user definitions

		public void AddInputPinSettings(IEnumerable<NY9TPinIOSetting> settings) {
			inputSettings.AddRange(settings);
		}

		public void AddOutputPinSettings(IEnumerable<NY9TPinIOSetting> settings) {
			outputSettings.AddRange(settings);
		}

		public IEnumerable<NY9TPinIOSetting> UserInputPinSettings => inputSettings;

		public IEnumerable<NY9TPinIOSetting> UserOutputPinSettings => outputSettings;

		#endregion user definitions

		protected override void DoAllocate() {

			//touch
			for (var i = 0; i < RequestedTouchPinCount; i++) {
				// Takes the first pin not yet used. Running out of pins ends the loop quietly with
				// fewer touch pins than requested.
				var pin = Pins.FirstOrDefault(o => !IsUsed(o.Name));
				if (pin == null) break;
				pin.Mode = QCode.PinMode.Touch;
				pin.Usage = NY9TSpecialUsage.TOUCH;
				AddTouchPins(new[] { pin.Name });
			}
			//direct input
			{
				// A request of zero falls back to the number of user input settings. With no
				// request and three settings, three pins are claimed.
				var pinCnt = RequestedDirectInputPinCount == 0 ? UserInputPinSettings.Count() : RequestedDirectInputPinCount;
				for (var i = 0; i < pinCnt; i++) {
					var pin = Pins.FirstOrDefault(o => !IsUsed(o.Name));
					if (pin == null) break;
					pin.Mode = QCode.PinMode.Input;
					pin.Usage = NY9TSpecialUsage.DIRECT_INPUT;
					AddDirectInputPins(new[] { pin.Name });
				}
			}
			//direct output
			{
				var pool = Pins.Where(o => !IsUsed(o.Name));
				// Pairs each user output setting with its index in the free-pin pool. Non-PWM pins
				// are only marked here, and Allocate later adds them to the output list.
				foreach (var p in UserOutputPinSettings.Select((o, i) => new KeyValuePair<int, NY9TPinIOSetting>(i, o))) {
					var i = p.Key;
					var setting = p.Value;
					var pin = pool.ElementAtOrDefault(i);
					// Returns from the whole method once the pool runs out.
					if (pin == null) return;
					if (setting.PinMode == NY9TPinMode.PWM_OUTPUT) {
						pin.Usage = NY9TSpecialUsage.PWM_OUTPUT;
						AddPWMOutputPins(new[] { pin.Name });
					}
					else {
						pin.Usage = NY9TSpecialUsage.DIRECT_OUTPUT;
					}
				}
			}
		}

		protected override void PopulatePinSetting() {
			base.PopulatePinSetting();

			// With four direct inputs and two settings, pins 0 and 1 get the user settings and
			// pins 2 and 3 get the default.
			for (var i = 0; i < DirectInputPins.Count(); i++) {
				if (i >= inputSettings.Count) {
					//reset default
					SetPinSetting(DirectInputPins.ElementAt(i).Name, PinSettings.ForInputPin);
				}
				else {
					// This changes the caller's setting object in place.
					inputSettings[i].Usage = NY9TSpecialUsage.DIRECT_INPUT;
					SetPinSetting(DirectInputPins.ElementAt(i).Name, inputSettings[i]);
				}
			}
			for (var i = 0; i < DirectOutputPins.Count(); i++) {
				if (i >= outputSettings.Count) {
					//reset default
					SetPinSetting(DirectOutputPins.ElementAt(i).Name, PinSettings.ForOutputPin);
				}
				else {
					// A PWM usage on the setting is kept. Any other usage is forced to direct
					// output.
					if (outputSettings[i].Usage != NY9TSpecialUsage.PWM_OUTPUT) {
						outputSettings[i].Usage = NY9TSpecialUsage.DIRECT_OUTPUT;
					}
					SetPinSetting(DirectOutputPins.ElementAt(i).Name, outputSettings[i]);
				}
			}
		}

		#region user definitions
		private readonly List<NY9TPinIOSetting> inputSettings = new List<NY9TPinIOSetting>();
		private readonly List<NY9TPinIOSetting> outputSettings = new List<NY9TPinIOSetting>();
		#endregion user definitions
	}
}
