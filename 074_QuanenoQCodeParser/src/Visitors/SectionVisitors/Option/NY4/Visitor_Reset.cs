/*
 * Parses the reset switch option. It checks the value's text form, claims the chip's reset-capable
 * pin for reset use and stores the raw text in ParseInfo.Options.Reset.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NY4 {
	internal class Visitor_Reset : OptionItemVisitor {
		/// <summary>
		///   Initializes a new instance of the <see cref="Visitor_Reset" /> class.
		/// </summary>
		/// <param name="visitor">The visitor.</param>
		public Visitor_Reset(OptionAndIOPinSectionsVisitor visitor)
			: base(visitor) {
			Service.TokenTable.AddRange(new string[] {
				Tokens_Reset.Switch
      });
		}

		#region Implementation of ISectionVisitor

		/// <summary>
		///   Visits this instance.
		/// </summary>
		public override void Visit() {
			Visit(Reset, Tokens_Reset.Switch);
		}

		#endregion

		/// <summary>
		///   Reset
		/// </summary>
		/// <param name="stmt">代码语句.</param>
		private void Reset(CodeVariableAssignStatement stmt) {
			string value;
			if (GetValue(stmt, out value)) {
				// Accepted forms are PULL-HIGH or P, optionally followed by a colon and W or S, or
				// else floating or f, all case-insensitive. For example, "P:W" and "floating" pass
				// while "P:X" does not.
				if (Regex.IsMatch(value, @"((^((PULL\-HIGH)|P)[ \t]*([ \t]*:[ \t]*(W|S))?)$)" +
				                         @"|(^((floating)|f)$)", RegexOptions.IgnoreCase)) {
					IoPin pin = ParseInfo.IoPinManager.GetPinByCapability(IOPinUsedType.Reset);
					Dictionary<string, object> pinArguments;
					// If the reset pin already has a use, that conflict is reported and no
					// invalid-value error follows.
					if (ParseInfo.IoPinManager.GetPin(pin, out pinArguments) != IOPinUsedType.None) {
						Owner.ERROR_PIN_HAS_USED(stmt, pin);
						return;
					}
					if (ParseInfo.IoPinManager.SetPin(pin, IOPinUsedType.Reset, false) == true) {
						ParseInfo.Options.Reset = value;
						return;
					}
				}
				// Reached for a value that does not match, or when SetPin refuses the pin.
				ERROR_INVALID_VALUE(stmt);
			}
		}
	}
}
