/*
 * Parses the voice output options (output mode, PWM current, 10-bit PWM and volume control) into
 * ParseInfo.Options.VoiceOutput. Unlike the other option visitors here, each handler fetches its
 * own statement and value by token through GetValue, then matches fixed keywords
 * case-insensitively. An unmatched value is reported on that statement, and the setting keeps its
 * earlier value.
 */
using System.Text.RegularExpressions;

using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NY4 {
	internal class Visitor_Voice_Output : OptionPinItemVisitor {
		/// <summary>
		///   Initializes a new instance of the <see cref="Visitor_Voice_Output" /> class.
		/// </summary>
		/// <param name="visitor">The visitor.</param>
		public Visitor_Voice_Output(OptionAndIOPinSectionsVisitor visitor)
			: base(visitor) {
			Service.TokenTable.AddRange(new string[] {
				Tokens_VoiceOutput.Voice_Output, 
        Tokens_VoiceOutput.PWM_Current, 
        Tokens_VoiceOutput.PWM_10Bit, 
        Tokens_VoiceOutput.Volume_Control
      });
		}

		#region Implementation of ISectionVisitor

		/// <summary>
		///   Visits this instance.
		/// </summary>
		public override void Visit() {
			Voice_Output();
			PWM_Current();
			PWM_10Bit();
			Volume_Control();
		}

		#endregion

		/// <summary>
		///   Voice_s the output.
		/// </summary>
		private void Voice_Output() {
			CodeVariableAssignStatement stmt;
			string value;
			if (GetValue(Tokens_VoiceOutput.Voice_Output,
				out stmt,
				out value)) {
				// PWM is the only output mode this visitor accepts.
				if (Regex.IsMatch(value, @"^PWM$", RegexOptions.IgnoreCase)) {
					ParseInfo.Options.VoiceOutput.Mode = VoiceOutputMode.Pwm;
					return;
				}
				ERROR_INVALID_VALUE(stmt);
			}
		}

		/// <summary>
		///   PWM_s the current.
		/// </summary>
		private void PWM_Current() {
			CodeVariableAssignStatement stmt;
			string value;
			if (GetValue(Tokens_VoiceOutput.PWM_Current,
				out stmt,
				out value)) {
				// Normal and Large map to the two PwmCurrentMode values; both patterns are
				// anchored, so extra text fails.
				if (Regex.IsMatch(value, @"^Normal$",
					RegexOptions.IgnoreCase)) {
					ParseInfo.Options.VoiceOutput.PWM.Current = PwmCurrentMode.Normal;
					return;
				}
				if (Regex.IsMatch(value, @"^Large$",
					RegexOptions.IgnoreCase)) {
					ParseInfo.Options.VoiceOutput.PWM.Current = PwmCurrentMode.Large;
					return;
				}
				ERROR_INVALID_VALUE(stmt);
			}
		}

		/// <summary>
		///   PWM_s the10 bit.
		/// </summary>
		private void PWM_10Bit() {
			CodeVariableAssignStatement stmt;
			string value;
			if (GetValue(Tokens_VoiceOutput.PWM_10Bit,
				out stmt,
				out value)) {
				// Enable and Disable map to true and false. Anchoring makes longer words such as
				// "Enabled" fail.
				if (Regex.IsMatch(value, @"^Enable$",
					RegexOptions.IgnoreCase)) {
					ParseInfo.Options.VoiceOutput.PWM.Is10Bit = true;
					return;
				}
				if (Regex.IsMatch(value, @"^Disable$",
					RegexOptions.IgnoreCase)) {
					ParseInfo.Options.VoiceOutput.PWM.Is10Bit = false;
					return;
				}
				ERROR_INVALID_VALUE(stmt);
			}
		}

		/// <summary>
		///   Volumes the control.
		/// </summary>
		private void Volume_Control() {
			CodeVariableAssignStatement stmt;
			string value;
			if (GetValue(Tokens_VoiceOutput.Volume_Control,
				out stmt,
				out value)) {
				// Volume control uses the same anchored Enable and Disable mapping.
				if (Regex.IsMatch(value, @"^Enable$",
					RegexOptions.IgnoreCase)) {
					ParseInfo.Options.VoiceOutput.PWM.VolumeControl = true;
					return;
				}
				if (Regex.IsMatch(value, @"^Disable$",
					RegexOptions.IgnoreCase)) {
					ParseInfo.Options.VoiceOutput.PWM.VolumeControl = false;
					return;
				}
				ERROR_INVALID_VALUE(stmt);
			}
		}
	}
}
