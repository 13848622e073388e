/*
 * Validates the I/O expander section of the program and reports each problem to the error
 * collector instead of throwing. Validate stores the service provider and passes the section model
 * to checkOptions. checkOptions checks the common options against the section's enable flag, then
 * checks each of the four expander slots against that slot's own flag. Enabled parts must have
 * their required options and pin settings, and disabled parts must have none set. Pin setting
 * blocks are checked key by key against short lists of accepted reserved words.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.IxbeZo.Validators {
	class IoExpanderValidator : IIxbeZoValidator {
		/// <summary>
		/// Set by Validate and read by validatePin, so the checks only work when they are reached
		/// through Validate.
		/// </summary>
		private IServiceProvider provider = null;

		public void Validate(IErrorCollect ec, IServiceProvider provider) {
			this.provider = provider;
			IoExpanderModel model = provider.GetService<QCodeProgram>().IoExpanderSection;
			checkOptions(ec, model);
		}

		private void checkOptions(IErrorCollect ec, IoExpanderModel model) {
			// The common options are SDA, SCL and the direct debounce time. When the section is
			// enabled they must be set and valid. When it is disabled, each one that is set is an
			// error.
			if(model.Enable == true) {
				checkEnableCommonOptions(ec, model);
			} else {
				checkDisableCommonOptions(ec, model);
			}

			// Slots 0 to 3 are judged one by one, and each slot's own enable flag chooses between
			// required and forbidden checks.
			for(int i = 0; i < 4; i++) {
				if(model.IsEnable(i)) {
					checkEnableIoExpOptions(ec, model, i);
				} else {
					checkDisableIoExpOptions(ec, model, i);
				}
			}

			// Each matrix mapping found in this section gets QC2031 naming its slot, for example
			// "EXP2_Matrix" for slot 2, whatever the enable state.
			for(int i = 0; i < 4; i++) {
				if(model.MatrixExists(i)) {
					IoExpMatrixOptionValue item = model.GetMatrixMapping(i);
					ec.Add(item.NameLocation, QCodeErrorId.QC2031,
						String.Format("EXP{0}_Matrix", i));
				}
			}
		}

		private void checkEnableCommonOptions(IErrorCollect ec, IoExpanderModel model) {
			PinName pinSDA = model.SDA;
			PinName pinSCL = model.SCL;

			// A missing pin is reported at the section's location, because the option has no
			// location of its own.
			if(pinSDA != null)  {
				validatePin(ec, pinSDA, model.GetOptionLocation(OptionId.IO_EXPANDER_SDA));
			} else {
				ec.Add(model.Location, QCodeErrorId.QC2020, OptionId.IO_EXPANDER_SDA.QcText());
			}

			if(pinSCL != null) {
				validatePin(ec, pinSCL, model.GetOptionLocation(OptionId.IO_EXPANDER_SCL));
			} else {
				ec.Add(model.Location, QCodeErrorId.QC2020, OptionId.IO_EXPANDER_SCL.QcText());
			}

			// Compared only when both pins exist, so a missing pin does not also cause a port
			// error. A port mismatch marks both options, so both places are shown.
			if(pinSDA != null && pinSCL != null && pinSDA.Port != pinSCL.Port) {
				ec.Add(model.GetOptionLocation(OptionId.IO_EXPANDER_SDA), QCodeErrorId.QC2025);
				ec.Add(model.GetOptionLocation(OptionId.IO_EXPANDER_SCL), QCodeErrorId.QC2025);
			}

			// The debounce time is optional. When set, it must be a multiple of 8 from 8 to 64.
			// For example, 20 is rejected and the message lists "8 / 16 / 24 / 32 / 40 / 48 / 56 /
			// 64".
			if(model.IsOptionSet(OptionId.IO_EXPANDER_DERECT_DEBOUNCE_TIME_MS)) {
				int[] legalSet = { 8, 16, 24, 32, 40, 48, 56, 64 };
				int value = model.DirectDebounceInMs;
				if(legalSet.Contains(value) == false) {
					string sLegalSet = String.Join(" / ", legalSet);
					ec.Add(model.GetOptionLocation(OptionId.IO_EXPANDER_DERECT_DEBOUNCE_TIME_MS),
						QCodeErrorId.QC2032, sLegalSet);
				}
			}
		}

		private void checkDisableCommonOptions(IErrorCollect ec, IoExpanderModel model) {
			OptionId[] optionIds = {
				OptionId.IO_EXPANDER_SDA,
				OptionId.IO_EXPANDER_SCL,
				OptionId.IO_EXPANDER_DERECT_DEBOUNCE_TIME_MS
			};

			// Each listed option that is set while the section is disabled gets QC2195 at that
			// option's own location.
			foreach(OptionId optionId in optionIds) {
				if(model.IsOptionSet(optionId)) {
					ec.Add(model.GetOptionLocation(optionId), QCodeErrorId.QC2195, "I/O Expander");
				}
			}
		}

		private void checkEnableIoExpOptions(IErrorCollect ec, IoExpanderModel model, int sw_id) {
			// Check expander options
			Dictionary<int, IEnumerable<OptionId>> options = new Dictionary<int, IEnumerable<OptionId>>();
			// Maps a slot index to the options that must be set when the slot is enabled. An index
			// outside 0 to 3 makes the indexer below throw KeyNotFoundException.
			options.Add(0, new OptionId[] { OptionId.IO_EXPANDER_EXP0, OptionId.IO_EXPANDER_IRQ0 });
			options.Add(1, new OptionId[] { OptionId.IO_EXPANDER_EXP1, OptionId.IO_EXPANDER_IRQ1 });
			options.Add(2, new OptionId[] { OptionId.IO_EXPANDER_EXP2, OptionId.IO_EXPANDER_IRQ2 });
			options.Add(3, new OptionId[] { OptionId.IO_EXPANDER_EXP3, OptionId.IO_EXPANDER_IRQ3 });

			foreach(OptionId optionId in options[sw_id]) {
				if(!model.IsOptionSet(optionId)) {
					// A missing option is reported at the section's location and named by its
					// text.
					ec.Add(model.Location, QCodeErrorId.QC2020, optionId.QcText());
				}
			}

			// Check expander pin settings
			var ports = IoExpanderHelper.GetExpanderPorts(sw_id);

			// Each port of the slot has six pins, feet 0 to 5. Every pin needs a setting block,
			// and each block that exists is checked by checkPinSettings.
			foreach(MicronPort port in ports) {
				for(int feet = 0; feet < 6; feet++) {
					PinName pinName = PinName.Get(port, feet);
					if(model.PinSettingExists(pinName) == false) {
						ec.Add(model.Location, QCodeErrorId.QC2020, pinName.ToString());
					} else {
						IoExpPinSettingCollection pinSettings = model.GetPinSettings(pinName);
						checkPinSettings(ec, pinSettings);
					}
				}
			}
		}

		/// <summary>
		/// Accepts the pin only if the chip's mask ROM pin list has an entry with the same port and
		/// feet. Otherwise it reports QC2378 at the given location.
		/// </summary>
		private void validatePin(IErrorCollect ec, PinName pin, ITextLocation loc) {
			var coreService = provider.GetService<IOptionService>();
			var maskRom = coreService.Body as IMicronMaskRom;

			if(maskRom.Pins.Any(p => p.Port == pin.Port && p.Feet == pin.Feet) == false) {
				ec.Add(loc, QCodeErrorId.QC2378, pin.ToString());
			}
		}

		private void checkDisableIoExpOptions(IErrorCollect ec, IoExpanderModel model, int swId) {
			// Check expander options
			Dictionary<int, IEnumerable<OptionId>> options = new Dictionary<int, IEnumerable<OptionId>>();
			// For a disabled slot, its expander, IRQ and slave options must all be absent.
			options.Add(0, new OptionId[] { OptionId.IO_EXPANDER_EXP0, OptionId.IO_EXPANDER_IRQ0, OptionId.IO_EXPANDER_SLAVE0 });
			options.Add(1, new OptionId[] { OptionId.IO_EXPANDER_EXP1, OptionId.IO_EXPANDER_IRQ1, OptionId.IO_EXPANDER_SLAVE1 });
			options.Add(2, new OptionId[] { OptionId.IO_EXPANDER_EXP2, OptionId.IO_EXPANDER_IRQ2, OptionId.IO_EXPANDER_SLAVE2 });
			options.Add(3, new OptionId[] { OptionId.IO_EXPANDER_EXP3, OptionId.IO_EXPANDER_IRQ3, OptionId.IO_EXPANDER_SLAVE3 });

			foreach(OptionId optionId in options[swId]) {
				if(model.IsOptionSet(optionId)) {
					// The error is placed at the option's name location, taken from the option map
					// entry.
					var optionMap = model.OptionMap.First(m => m.Key == optionId);
					ec.Add(optionMap.Value.NameLocation,
						QCodeErrorId.QC2195, String.Format("IO Expander {0}", swId));
				}
			}

			// Check expander pin settings
			var ports = IoExpanderHelper.GetExpanderPorts(swId);
			foreach(MicronPort port in ports) {
				for(int feet = 0; feet < 6; feet++) {
					PinName pinName = PinName.Get(port, feet);
					// Each pin setting block on a disabled slot's ports is reported once, at the
					// block's location.
					if(model.PinSettingExists(pinName)) {
						IoExpPinSettingCollection pinSettings = model.GetPinSettings(pinName);
						ec.Add(pinSettings.Location,
							QCodeErrorId.QC2195, String.Format("IO Expander {0}", swId));
					}
				}
			}
		}

		private void checkPinSettings(IErrorCollect ec, IoExpPinSettingCollection settings) {
			// All five keys are required, and each missing key is reported once at the block's
			// location.
			ReservedWordId[] requiredIds = new ReservedWordId[] {
				ReservedWordId.IO,
				ReservedWordId.INPUT_TYPE,
				ReservedWordId.TRIGGER,
				ReservedWordId.OUTPUT_INIT,
				ReservedWordId.OUTPUT_BUSY
			};

			for(int i = 0; i < requiredIds.Length; i++) {
				var key = requiredIds[i];
				var item = settings.Any(it => it.Key.Value == key);
				if(item == false) {
					ec.Add(settings.Location, QCodeErrorId.QC2020, key.QcText());
				}
			}

			// Each item present is checked by its key, so a repeated key is checked each time. An
			// unrecognized key gets QC2031 at the key.
			foreach(var item in settings) {
				switch(item.Key.Value) {
					case ReservedWordId.IO:
						checkDirection(ec, item);
						break;
					case ReservedWordId.INPUT_TYPE:
						checkInputType(ec, item);
						break;
					case ReservedWordId.TRIGGER:
						checkTrigger(ec, item);
						break;
					case ReservedWordId.OUTPUT_INIT:
						checkOutputInit(ec, item);
						break;
					case ReservedWordId.OUTPUT_BUSY:
						checkOutputBusy(ec, item);
						break;
					default:
						ec.Add(item.Key.Location, QCodeErrorId.QC2031, item.Key.Value.QcText());
						break;
				}
			}
		}

		private void checkDirection(IErrorCollect ec, IoExpPinSettingItem item) {
			// IN and OUT
			ReservedWordId[] legalIds = new ReservedWordId[] {
				ReservedWordId.IN,
				ReservedWordId.OUT
			};

			// An accepted value returns without output. Any other value gets QC2037 at the value,
			// naming both the key and the value given.
			if(legalIds.Contains(item.Value.Value)) {
				return;
			}

			ec.Add(item.Value.Location, QCodeErrorId.QC2037,
				item.Key.Value.QcText(), item.Value.Value.QcText());
		}

		private void checkInputType(IErrorCollect ec, IoExpPinSettingItem item) {
			// INPUT_PULL_LOW / INPUT_PULL_HIGH / INPUT_FLOAT
			ReservedWordId[] legalIds = new ReservedWordId[] {
				ReservedWordId.INPUT_FLOAT,
				ReservedWordId.INPUT_PULL_LOW, ReservedWordId.INPUT_PULL_HIGH
			};

			// Only floating, pull-low and pull-high are accepted for the input type.
			if(legalIds.Contains(item.Value.Value)) {
				return;
			}

			ec.Add(item.Value.Location, QCodeErrorId.QC2037,
				item.Key.Value.QcText(), item.Value.Value.QcText());
		}

		private void checkTrigger(IErrorCollect ec, IoExpPinSettingItem item) {
			// TRIGGER_RISING / TRIGGER_FALLING
			ReservedWordId[] legalIds = new ReservedWordId[] {
				ReservedWordId.TRIGGER_RISING, ReservedWordId.TRIGGER_FALLING
			};

			// Only rising or falling edge is accepted.
			if(legalIds.Contains(item.Value.Value)) {
				return;
			}

			ec.Add(item.Value.Location, QCodeErrorId.QC2037,
				item.Key.Value.QcText(), item.Value.Value.QcText());
		}

		private void checkOutputInit(IErrorCollect ec, IoExpPinSettingItem item) {
			// Accepts the same two reserved words as checkTrigger.
			ReservedWordId[] legalIds = new ReservedWordId[] {
				ReservedWordId.TRIGGER_RISING, ReservedWordId.TRIGGER_FALLING
			};

			if(legalIds.Contains(item.Value.Value)) {
				return;
			}

			ec.Add(item.Value.Location, QCodeErrorId.QC2037,
				item.Key.Value.QcText(), item.Value.Value.QcText());
		}

		private void checkOutputBusy(IErrorCollect ec, IoExpPinSettingItem item) {
			// Accepts the same two reserved words as checkTrigger.
			ReservedWordId[] legalIds = new ReservedWordId[] {
				ReservedWordId.TRIGGER_RISING, ReservedWordId.TRIGGER_FALLING
			};

			if(legalIds.Contains(item.Value.Value)) {
				return;
			}

			ec.Add(item.Value.Location, QCodeErrorId.QC2037,
				item.Key.Value.QcText(), item.Value.Value.QcText());
		}
	}
}
