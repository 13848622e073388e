/*
 * Parses the Action options (frame rate, time base and the timer that drives actions) into
 * ParseInfo.Action. The constructor registers three tokens, and Visit dispatches them in the order
 * frame rate, time base, timer, each to its own handler. Every handler reads the string value,
 * checks it against a fixed set of accepted values and reports an invalid value on the statement
 * instead of throwing.
 */
using System.Text.RegularExpressions;

using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;
using Quaneno.Util;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NX1 {
	internal class Visitor_Action : OptionItemVisitor {
		/// <summary>
		///   Initializes a new instance of the <see cref="Visitor_Action" /> class.
		/// </summary>
		/// <param name="visitor">The visitor.</param>
		public Visitor_Action(OptionAndIOPinSectionsVisitor visitor)
			: base(visitor) {
			Service.TokenTable.AddRange(new string[] {
				Tokens_Action.ActionFrameRate, 
        Tokens_Action.ActionTimeBase, 
        Tokens_Action.ActionTimer
      });
		}

		#region Implementation of ISectionVisitor

		/// <summary>
		///   Visits this instance.
		/// </summary>
		public override void Visit() {
			Visit(FrameRate, Tokens_Action.ActionFrameRate);
			Visit(TimeBase, Tokens_Action.ActionTimeBase);
			Visit(Timer, Tokens_Action.ActionTimer);
		}

		#endregion

		/// <summary>
		///   FrameRate
		/// </summary>
		/// <param name="stmt">代码语句.</param>
		private void FrameRate(CodeVariableAssignStatement stmt) {
			string strValue;
			if (GetValue(stmt, out strValue)) {
				// The pattern anchors the whole value to one of the listed numbers, so int.Parse
				// below always succeeds. For example, "50" stores 50 and "48" is reported.
				if (Regex.IsMatch(strValue, "^(20|25|32|40|50|64|80|100|125|128|160)$", RegexOptions.IgnoreCase)) {
					ParseInfo.Action.FrameRate = int.Parse(strValue);
				} else {
					ERROR_INVALID_VALUE(stmt);
				}
			}
		}

		/// <summary>
		///   Array_s the time base.
		/// </summary>
		/// <param name="stmt">代码语句.</param>
		private void TimeBase(CodeVariableAssignStatement stmt) {
			string value;
			if (GetValue(stmt, out value)) {
				if (Regex.IsMatch(value, @"^((0.0625)|(0.25)|(1))ms$")) {
					// The accepted string is turned into a TimeBaseMode by matching it against the
					// enum members' descriptions.
					var item = (TimeBaseMode) EnumEx.GetValueFromDescription(value, typeof (TimeBaseMode));
					// Even when this check reports an error, the next line still stores the time
					// base.
					if (item == TimeBaseMode.F_0_250 && ParseInfo.CurrentChip.Support_0_25ms) {
						ERROR_INVALID_VALUE(stmt);
					}
					ParseInfo.Action.TimeBase = item;
				}
				else {
					ERROR_INVALID_VALUE(stmt);
				}
			}
		}

		/// <summary>
		///   Timers the specified statement.
		/// </summary>
		/// <param name="stmt">代码语句.</param>
		private void Timer(CodeVariableAssignStatement stmt) {
			string value;
			if (!GetValue(stmt, out value)) {
				return;
			}
			// Names match case-insensitively, and the first match returns. Timer2, Timer3, PWMA
			// and PWMB depend on chip resources; when the chip lacks them, Timer1 is stored and
			// the value is reported.
			if (Regex.IsMatch(value, @"^Timer0$", RegexOptions.IgnoreCase)) {
				ParseInfo.Action.Timer = ActionTimer.Timer0;
				return;
			}
			if (Regex.IsMatch(value, @"^Timer1$", RegexOptions.IgnoreCase)) {
				ParseInfo.Action.Timer = ActionTimer.Timer1;
				return;
			}
			if (Regex.IsMatch(value, @"^Timer2$", RegexOptions.IgnoreCase)) {
				// Timer2 needs more than two 16-bit timers, for example a count of 3. Timer3 below
				// needs at least four.
				if (ParseInfo.CurrentChip.Bit16_Timer_Count > 2) {
					ParseInfo.Action.Timer = ActionTimer.Timer2;
				} else {
					ParseInfo.Action.Timer = ActionTimer.Timer1;
					ERROR_INVALID_VALUE(stmt);
				}
				return;
			}
			if (Regex.IsMatch(value, @"^Timer3$", RegexOptions.IgnoreCase)) {
				if (ParseInfo.CurrentChip.Bit16_Timer_Count > 3) {
					ParseInfo.Action.Timer = ActionTimer.Timer3;
				} else {
					ParseInfo.Action.Timer = ActionTimer.Timer1;
					ERROR_INVALID_VALUE(stmt);
				}
				return;
			}
			if (Regex.IsMatch(value, @"^RTC$", RegexOptions.IgnoreCase)) {
				ParseInfo.Action.Timer = ActionTimer.RTC;
				return;
			}
			if (Regex.IsMatch(value, @"^PWMA$", RegexOptions.IgnoreCase)) {
				// PWMA needs at least one PWM timer; PWMB below needs at least two.
				if (ParseInfo.CurrentChip.PWM_TIMER >= 1) {
					ParseInfo.Action.Timer = ActionTimer.PWMA;
				} else {
					ParseInfo.Action.Timer = ActionTimer.Timer1;
					ERROR_INVALID_VALUE(stmt);
				}
				return;
			}
			if (Regex.IsMatch(value, @"^PWMB$", RegexOptions.IgnoreCase)) {
				if (ParseInfo.CurrentChip.PWM_TIMER >= 2) {
					ParseInfo.Action.Timer = ActionTimer.PWMB;
				} else {
					ParseInfo.Action.Timer = ActionTimer.Timer1;
					ERROR_INVALID_VALUE(stmt);
				}
				return;
			}
			// A value that matches none of the names ends here and leaves the timer unchanged.
			ERROR_INVALID_VALUE(stmt);
		}
	}
}
