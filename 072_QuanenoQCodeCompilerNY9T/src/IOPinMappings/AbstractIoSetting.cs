/*
 * Builds the pin map for a target chip and holds each pin's I/O settings. Allocate is the one
 * entry point, and TargetBody and any ReservePin calls must be in place before it runs. Allocate
 * copies the target's pins, lets the subclass claim touch, input and PWM pins in DoAllocate, and
 * turns every remaining pin into an output. It then gives reserved pins their special modes and
 * applies the stored settings through PopulatePinSetting. The private name lists are what IsUsed
 * checks, so the order in which pins are claimed decides which pins are still free.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Syntax;
using CoreM = Quaneno.Core;
using QCode = Quaneno.QCode;

namespace Quaneno.QCode.Compiler.NY9T.IOPinMappings {

	//Target用のI/O のアサイン情報と データ
	internal abstract class AbstractIoSetting : INY9TIoInfo {

		/// <summary>
		/// Each subclass supplies the pull-high resistor request for the target body.
		/// </summary>
		public abstract CoreM.PullHighR PullHighResistor { get; set; }

		/// <summary>
		/// Runs inside Allocate after the pin list is filled and before leftover pins become
		/// outputs. Any pin it claims through the Add helpers is no longer free.
		/// </summary>
		protected abstract void DoAllocate();

		/// <summary>
		/// Must be set before Allocate, which reads its Pins to build the pin list.
		/// </summary>
		public CoreM.IMicronMaskRom TargetBody { get; set; }

		/// <summary>
		/// Keyed by usage, so reserving the same usage again replaces the earlier pin. Two usages
		/// may still name the same pin.
		/// </summary>
		public virtual void ReservePin(QCode.SpecialUsage usage, QCode.PinName pinName) {
			specialPins[usage] = pinName;
		}

		/// <summary>
		/// Empty until Allocate has run.
		/// </summary>
		public IEnumerable<NY9TPin> Pins => pins;

		public IEnumerable<NY9TPin> TouchPins {
			get {
				if (pins.Count == 0) throw new System.ArgumentException("not allocated yet");
				// Unlike the two properties below, this keeps null entries for touch names that
				// match no target pin. GND and VDD are examples.
				return touchPins.Select(o => pins.FirstOrDefault(p => p.Name == o));
			}
		}

		public IEnumerable<NY9TPin> DirectInputPins {
			get {
				if (pins.Count == 0) throw new System.ArgumentException("not allocated yet");
				return directInputPins.Select(o => pins.FirstOrDefault(p => p.Name == o)).Where(o => o != null);
			}
		}

		public IEnumerable<NY9TPin> DirectOutputPins {
			get {
				if (pins.Count == 0) throw new System.ArgumentException("not allocated yet");
				return outputPins.Select(o => pins.FirstOrDefault(p => p.Name == o)).Where(o => o != null);
			}
		}

		/// <summary>
		/// Copies the reservations into tuples on each enumeration. Dictionary order is not
		/// defined, so callers should not rely on it.
		/// </summary>
		public IEnumerable<System.Tuple<QCode.SpecialUsage, QCode.PinName>> ReservedPins {
			get {
				foreach (var pair in specialPins) {
					yield return new System.Tuple<QCode.SpecialUsage, QCode.PinName>(pair.Key, pair.Value);
				}
			}
		}

		public void SetStatementNode(NY9TIoStatementType type, IElement node) {
			stmtNodes[type] = node;
		}

		/// <summary>
		/// An unset type gives null rather than an exception.
		/// </summary>
		public IElement GetStatementNodes(NY9TIoStatementType type) {
			if (stmtNodes.ContainsKey(type)) {
				return stmtNodes[type];
			}
			return null;
		}

		public void Allocate() {
			// Pins are taken in the target body's order. Each "first free pin" search in
			// DoAllocate follows this order.
			pins.AddRange(TargetBody.Pins.Select(o => new NY9TPin(o.Port, o.Feet)));
			DoAllocate();

			// Every pin not reserved, touch, direct input or PWM becomes a plain output. PWM pins
			// and direct-output pins already picked in DoAllocate are excluded here.
			AddOutputPins(Pins.Where(o => !IsUsed(o.Name) && !outputPins.Any(p => p == o.Name)).Select(o => o.Name).ToList());

			//special
			foreach (var t in ReservedPins) {
				var usage = t.Item1;
				var pinName = t.Item2;
				// A reservation naming a pin this target lacks is skipped. A usage not listed
				// below keeps the mode it already has.
				var target = Pins.FirstOrDefault(o => o.Name == pinName);
				if (target == null) continue;
				if (usage == NY9TSpecialUsage.RESET) {
					target.Mode = QCode.PinMode.RESET;
				}
				else if (usage == NY9TSpecialUsage.SC_IR_DATA) {
					target.Mode = QCode.PinMode.IR_DATA;
				}
				else if (usage == NY9TSpecialUsage.SC_SPI_CLOCK) {
					target.Mode = QCode.PinMode.SPI_CLOCK;
				}
				else if (usage == NY9TSpecialUsage.SC_SPI_DATA) {
					target.Mode = QCode.PinMode.SPI_DATA;
				}
				else if (usage == NY9TSpecialUsage.SC_NY3_DATA) {
					target.Mode = QCode.PinMode.NY3_DATA;
				}
				else if (usage == NY9TSpecialUsage.SC_NY3_RESET) {
					target.Mode = QCode.PinMode.NY3_RESET;
				}
				else if (usage == NY9TSpecialUsage.SC_PIN1) {
					target.Mode = QCode.PinMode.SC_P1;
				}
				else if (usage == NY9TSpecialUsage.SC_PIN2) {
					target.Mode = QCode.PinMode.SC_P2;
				}
				else if (usage == NY9TSpecialUsage.SC_PIN3) {
					target.Mode = QCode.PinMode.SC_P3;
				}
			}

			// Runs last, so settings applied here overwrite the usage and mode flags set by the
			// earlier steps.
			PopulatePinSetting();
		}

		/// <summary>
		/// The base class applies only the settings for reserved pins, looked up by usage in
		/// PinSettings.
		/// </summary>
		protected virtual void PopulatePinSetting() {
			foreach (var p in specialPins) {
				var setting = PinSettings.GetFor(p.Key);
				SetPinSetting(p.Value, setting);
			}
		}

		protected void SetPinSetting(QCode.PinName name, NY9TPinIOSetting setting) {
			// The setting is stored by name even when the target has no such pin. SettingOf can
			// still return it.
			if (name == null) return;
			pinSettings[name] = setting;
			var pin = pins.FirstOrDefault(o => o.Name == name);
			if (pin != null) {
				pin.Usage = setting.Usage;
				pin.InputMode = setting.InputMode;
				pin.ConnectType = setting.ConnectType;
				pin.OutputMode = setting.OutputMode;
				pin.OutputType = setting.OutputType;
				pin.OutputInitState = setting.OutputInitState;
				pin.OutputBusyLow = setting.OutputBusy == QCode.PinOutputBusy.Low; //BUSY_L
				pin.HighTrigger = setting.TriggerType == QCode.PinTriggerType.High;
				// The pin keeps its current pull-high value unless the setting explicitly carries
				// one.
				if (setting.PullHighResistSetted) {
					pin.PullHighResist = setting.PullHighResist;
				}
			}
		}

		/// <summary>
		/// An unknown pin gets a fresh default setting, and that default is not stored.
		/// </summary>
		public NY9TPinIOSetting SettingOf(QCode.PinName pin) {
			if (pinSettings.ContainsKey(pin)) {
				return pinSettings[pin];
			}
			else {
				return new NY9TPinIOSetting();
			}
		}

		/// <summary>
		/// The names are recorded as given, GND and VDD included, but only real pins are marked.
		/// Pins are matched by port and feet, not by name.
		/// </summary>
		protected void AddTouchPins(IEnumerable<QCode.PinName> pins) {
			touchPins.AddRange(pins);
			foreach (var pin in pins) {
				if (pin != QCode.PinName.GND && pin != QCode.PinName.VDD) {
					var target = this.pins.FirstOrDefault(o => o.Port == pin.Port && o.Feet == pin.Feet);
					if (target != null) {
						target.Usage = NY9TSpecialUsage.TOUCH;
						target.Mode = QCode.PinMode.Touch;
					}
				}
			}
		}
		protected void AddDirectInputPins(IEnumerable<QCode.PinName> pins) {
			directInputPins.AddRange(pins);
			foreach (var pin in pins) {
				if (pin != QCode.PinName.GND && pin != QCode.PinName.VDD) {
					var target = this.pins.FirstOrDefault(o => o.Port == pin.Port && o.Feet == pin.Feet);
					if (target != null) {
						target.Usage = NY9TSpecialUsage.DIRECT_INPUT;
					}
				}
			}
		}

		protected void AddOutputPins(IEnumerable<QCode.PinName> pins) {
			outputPins.AddRange(pins);
			foreach (var pin in pins) {
				if (pin != QCode.PinName.GND && pin != QCode.PinName.VDD) {
					var target = this.pins.FirstOrDefault(o => o.Port == pin.Port && o.Feet == pin.Feet);
					if (target != null) {
						target.Usage = NY9TSpecialUsage.DIRECT_OUTPUT;
					}
				}
			}
		}

		protected void AddPWMOutputPins(IEnumerable<QCode.PinName> pins) {
			pwmOutputPins.AddRange(pins);
			foreach (var pin in pins) {
				if (pin != QCode.PinName.GND && pin != QCode.PinName.VDD) {
					var target = this.pins.FirstOrDefault(o => o.Port == pin.Port && o.Feet == pin.Feet);
					if (target != null) {
						target.Usage = NY9TSpecialUsage.PWM_OUTPUT;
					}
				}
			}
		}

		/// <summary>
		/// Checks only that a pin is reserved for some usage, not which one.
		/// </summary>
		protected bool IsReserved(QCode.PinName pin) {
			return specialPins.Values.Contains(pin);
		}

		/// <summary>
		/// Leaves out outputPins, so Allocate filters plain outputs separately.
		/// </summary>
		protected bool IsUsed(QCode.PinName pin) {
			return
				IsReserved(pin) ||
				directInputPins.Any(o => o == pin) ||
				touchPins.Any(o => o == pin) ||
				pwmOutputPins.Any(o => o == pin)
				;
		}

		#region コンフィグ記述ノード
		/// <summary>
		/// Filled only by Allocate. The name lists below are matched against it by PinName.
		/// </summary>
		private readonly List<NY9TPin> pins = new List<NY9TPin>();
		private readonly List<QCode.PinName> touchPins = new List<QCode.PinName>();
		private readonly List<QCode.PinName> directInputPins = new List<QCode.PinName>();
		private readonly List<QCode.PinName> outputPins = new List<QCode.PinName>();
		private readonly List<QCode.PinName> pwmOutputPins = new List<QCode.PinName>();
		private readonly Dictionary<QCode.SpecialUsage, QCode.PinName> specialPins = new Dictionary<QCode.SpecialUsage, QCode.PinName>();
		private readonly Dictionary<NY9TIoStatementType, IElement> stmtNodes = new Dictionary<NY9TIoStatementType, IElement>();
		private readonly Dictionary<QCode.PinName, NY9TPinIOSetting> pinSettings = new Dictionary<QCode.PinName, NY9TPinIOSetting>();
		#endregion コンフィグ記述ノード
	}
}
