/*
 * Reads the ADC input option, which is a list of pins separated by commas or spaces, and claims
 * each listed pin for ADC input. The constructor registers the one token this visitor accepts.
 * Visit hands each matching assignment to Pins, which checks every pin on its own and appends the
 * accepted ones to the ADC input pin list.
 */
using System.Collections.Generic;

using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NX1 {
	internal class Visitor_ADC_Input : OptionPinItemVisitor {
		/// <summary>
		///   Initializes a new instance of the <see cref="Visitor_ADC_Input" /> class.
		/// </summary>
		/// <param name="visitor">The visitor.</param>
		public Visitor_ADC_Input(OptionAndIOPinSectionsVisitor visitor)
			: base(visitor) {
			Service.TokenTable.AddRange(new string[] {
				Tokens_ADC_Input.ADC_Input
      });
		}

		#region Implementation of ISectionVisitor

		/// <summary>
		///   Visits this instance.
		/// </summary>
		public override void Visit() {
			Visit(Pins, Tokens_ADC_Input.ADC_Input);
		}

		#endregion

		/// <summary>
		///   Pins
		/// </summary>
		/// <param name="stmt">代码语句.</param>
		private void Pins(CodeVariableAssignStatement stmt) {
			string value;
			if (GetValue(stmt, out value)) {
				// RemoveEmptyEntries drops empty pieces, so a comma followed by a space yields no
				// empty entry. A bad entry is reported and the loop continues, so one invalid pin
				// does not stop the pins after it.
				foreach (string ioPinStr in value.Split(new [] {',', ' '}, System.StringSplitOptions.RemoveEmptyEntries)) {
					IoPin pin;
					if (!IoPin.Create(ioPinStr, out pin)) {
						ERROR_INVALID_VALUE(stmt);
						continue;
					}

					Dictionary<string, object> pinInfo;
					// A pin that already has any use is rejected before SetPin is tried, so the
					// ADC claim never replaces another function's claim.
					if (ParseInfo.IoPinManager.GetPin(pin, out pinInfo) != IOPinUsedType.None) {
						Owner.ERROR_PIN_HAS_USED(stmt, pin);
						continue;
					}
					if (ParseInfo.IoPinManager.SetPin(pin, IOPinUsedType.ADC_Input, false) == false) {
						Owner.ERROR_PIN_NOT_SUPPORT(stmt, pin, stmt.Name);
						continue;
					}

					// Reached only after the pin has parsed and been claimed.
					ParseInfo.Options.ADC_Input.Pins.Add(pin);
				}
			}
		}
	}
}
