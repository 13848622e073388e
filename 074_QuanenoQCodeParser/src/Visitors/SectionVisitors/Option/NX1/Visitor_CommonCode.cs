/*
 * Handles the common-code options in two forms, OTP_* and ROM_*, which write the same COC enabled
 * flag and file name. Visit runs the OTP handlers before the ROM handlers, so a valid ROM value is
 * written last. Each OTP handler also checks Service.Contains for its ROM counterpart and reports
 * its own statement when that token is present, so the ROM form takes precedence.
 */
using System.IO;

using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NX1 {
	internal class Visitor_CommonCode : OptionItemVisitor {
		/// <summary>
		///   Initializes a new instance of the <see cref="Visitor_CommonCode" /> class.
		/// </summary>
		/// <param name="visitor">The visitor.</param>
		public Visitor_CommonCode(OptionAndIOPinSectionsVisitor visitor)
			: base(visitor) {
			Service.TokenTable.AddRange(new string[] {
				Tokens_CommonCode.OTP_Code, 
        Tokens_CommonCode.OTP_BIN, 
        Tokens_CommonCode.ROM_Code, 
        Tokens_CommonCode.ROM_BIN
      });
		}

		#region Implementation of ISectionVisitor

		/// <summary>
		///   Visits this instance.
		/// </summary>
		public override void Visit() {
			Visit(OTP_Code, Tokens_CommonCode.OTP_Code);
			Visit(OTP_BIN, Tokens_CommonCode.OTP_BIN);
			Visit(ROM_Code, Tokens_CommonCode.ROM_Code);
			Visit(ROM_BIN, Tokens_CommonCode.ROM_BIN);
		}

		#endregion

		/// <summary>
		///   OTP_s the code.
		/// </summary>
		/// <param name="stmt">代码语句.</param>
		private void OTP_Code(CodeVariableAssignStatement stmt) {
			string value;
			if (GetValue(stmt, out value)) {
				// When ROM_Code is present, even a valid Enable or Disable falls to the else
				// branch and is reported, which leaves the flag for ROM_Code to set.
				if (!Service.Contains(Tokens_CommonCode.ROM_Code)
				    && IsMatch(value, "Enable")) {
					ParseInfo.Options.COC.Enabled = true;
				} else if (!Service.Contains(Tokens_CommonCode.ROM_Code)
				           && IsMatch(value, "Disable")) {
					ParseInfo.Options.COC.Enabled = false;
				} else {
					ERROR_INVALID_VALUE(stmt);
				}
			}
		}

		/// <summary>
		///   OTP_s the bin.
		/// </summary>
		/// <param name="stmt">代码语句.</param>
		private void OTP_BIN(CodeVariableAssignStatement stmt) {
			string value;
			if (GetValue(stmt, out value)) {
				string fileName;
				// The conditions short-circuit: if ROM_BIN is present, no path is resolved at all.
				// Otherwise the value is resolved against the working directory, and the resulting
				// file must exist.
				if (Service.Contains(Tokens_CommonCode.ROM_BIN)
				    || !SectionVisitor.GetFullFilePath(value,
				                        Owner.Visitor.WorkingDirectory,
				                        out fileName)
				    || !File.Exists(fileName)) {
					ERROR_INVALID_VALUE(stmt);
				} else {
					ParseInfo.Options.COC.FileName = fileName;
				}
			}
		}

		/// <summary>
		///   ROM_s the code.
		/// </summary>
		/// <param name="stmt">代码语句.</param>
		private void ROM_Code(CodeVariableAssignStatement stmt) {
			string value;
			if (GetValue(stmt, out value)) {
				if (IsMatch(value, "Enable")) {
					ParseInfo.Options.COC.Enabled = true;
				} else if (IsMatch(value, "Disable")) {
					ParseInfo.Options.COC.Enabled = false;
				} else {
					ERROR_INVALID_VALUE(stmt);
				}
			}
		}

		/// <summary>
		///   ROM_s the bin.
		/// </summary>
		/// <param name="stmt">代码语句.</param>
		private void ROM_BIN(CodeVariableAssignStatement stmt) {
			string value;
			if (GetValue(stmt, out value)) {
				string fileName;
				// Same resolution as OTP_BIN but without the ROM_BIN guard; an unresolvable or
				// missing file is reported and FileName stays unchanged.
				if (!SectionVisitor.GetFullFilePath(value,
				                     Owner.Visitor.WorkingDirectory,
				                     out fileName)
				    || !File.Exists(fileName)) {
					ERROR_INVALID_VALUE(stmt);
				} else {
					ParseInfo.Options.COC.FileName = fileName;
				}
			}
		}
	}
}
