/*
 * Parses the low-voltage detect options (the enable flag, debounce time and power-on detect) into
 * ParseInfo.Options.LVD. Visit handles LVD first, so Debounce and PowerOn see the enabled flag.
 * Both of those reject their statement when LVD is enabled on a chip that does not support it.
 */
using System.Text.RegularExpressions;

using Quaneno.CodeDom.QCode;
using Quaneno.Core;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Parser.Service;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NY4 {
	internal class Visitor_LVD : OptionItemVisitor {
		/// <summary>
		///   Initializes a new instance of the <see cref="Visitor_LVD" /> class.
		/// </summary>
		/// <param name="visitor">The visitor.</param>
		public Visitor_LVD(OptionAndIOPinSectionsVisitor visitor)
			: base(visitor) {
			Service.TokenTable.AddRange(new string[] {
				Tokens_LVD.LVD, 
        Tokens_LVD.Debounce, 
        Tokens_LVD.PowerOn
      });
		}

		#region Implementation of ISectionVisitor

		/// <summary>
		///   Visits this instance.
		/// </summary>
		public override void Visit() {
			Visit(LVD, Tokens_LVD.LVD);
			Visit(Debounce, Tokens_LVD.Debounce);
			Visit(PowerOn, Tokens_LVD.PowerOn);
		}

		#endregion

		#region Fields

		/// <summary>
		///   LVD
		/// </summary>
		/// <param name="stmt">代码语句.</param>
		private void LVD(CodeVariableAssignStatement stmt) {
			string strValue;
			if (GetValue(stmt, out strValue)) {
				if (IsMatch(strValue, "Enable")) {
					// The flag is set before the support check, so on an unsupported chip it stays
					// true after the error, and the later Debounce and PowerOn checks also fire.
					ParseInfo.Options.LVD.Enabled = true;
					if (!ParseInfo.CurrentChip.Supports(HardwareFunction.LVD)) {
						Owner.ERROR_INVALID_OPTION_PROPERTY(stmt);
					}
				} else if (IsMatch(strValue, "Disable")) {
					ParseInfo.Options.LVD.Enabled = false;
				} else {
					ERROR_INVALID_VALUE(stmt);
				}
			}
		}

		/// <summary>
		///   Debounce
		/// </summary>
		/// <param name="stmt">代码语句.</param>
		private void Debounce(CodeVariableAssignStatement stmt) {
			float value;
			// GetMS yields a float. The range 0 to 1000 is inclusive, and the cast truncates
			// toward zero, so 12.7 stores 12.
			if (CodeVariableAssignStmtService.GetMS(stmt, out value)) {
				if (ParseInfo.Options.LVD.Enabled
				    && !ParseInfo.CurrentChip.Supports(HardwareFunction.LVD)) {
					Owner.ERROR_INVALID_OPTION_PROPERTY(stmt);
					return;
				}
				if (value >= 0 && value <= 1000) {
					ParseInfo.Options.LVD.Debounce = (int) value;
					return;
				}
			}
			// Reached when GetMS fails or the value falls outside 0 to 1000.
			ERROR_INVALID_VALUE(stmt);
		}

		/// <summary>
		///   Power on Detect
		/// </summary>
		/// <param name="stmt">代码语句.</param>
		private void PowerOn(CodeVariableAssignStatement stmt) {
			string value;
			if (GetValue(stmt, out value)) {
				if (ParseInfo.Options.LVD.Enabled
				    && !ParseInfo.CurrentChip.Supports(HardwareFunction.LVD)) {
					Owner.ERROR_INVALID_OPTION_PROPERTY(stmt);
					return;
				}
				// The Enable pattern must cover the whole value, while the Disable pattern checks
				// only the start, so any value that begins with Disable takes that branch.
				if (Regex.IsMatch(value, "^Enable$",
					RegexOptions.IgnoreCase)) {
					ParseInfo.Options.LVD.PowerOnDetect = true;
				} else if (Regex.IsMatch(value, @"^Disable",
					RegexOptions.IgnoreCase)) {
					if (ParseInfo.Options.LVD.Enabled
					    && !ParseInfo.CurrentChip.Supports(HardwareFunction.LVD)) {
						ERROR_INVALID_VALUE(stmt);
					}
					ParseInfo.Options.LVD.PowerOnDetect = false;
				} else {
					ERROR_INVALID_VALUE(stmt);
				}
			}
		}

		#endregion
	}
}
