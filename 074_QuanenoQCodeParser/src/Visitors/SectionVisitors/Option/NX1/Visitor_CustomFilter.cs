/*
 * Reads the audio filter option as a file path, resolves it against the working directory and
 * stores the full path when that file exists; a path that cannot be resolved or names no existing
 * file is reported and leaves AudioFilter unchanged.
 */
using System.IO;

using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core.Token;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NX1 {
	internal class Visitor_CustomFilter : OptionItemVisitor {
		/// <summary>
		///   Initializes a new instance of the <see cref="Visitor_CustomFilter" /> class.
		/// </summary>
		/// <param name="visitor">The visitor.</param>
		public Visitor_CustomFilter(OptionAndIOPinSectionsVisitor visitor)
			: base(visitor) {
			Service.TokenTable.AddRange(new string[] {
				Tokens_CustomFilter.Audio_Filter
      });
		}

		#region Implementation of ISectionVisitor

		/// <summary>
		///   Visits this instance.
		/// </summary>
		public override void Visit() {
			Visit(stmt => {
				string strValue;
				if (GetValue(stmt, out strValue)) {
					string fullPath;
					if (!SectionVisitor.GetFullFilePath(strValue, Owner.Visitor.WorkingDirectory, out fullPath)
					    || !File.Exists(fullPath)) {
						ERROR_INVALID_VALUE(stmt);
					} else {
						ParseInfo.Options.AudioFilter = fullPath;
					}
				}
			}, Tokens_CustomFilter.Audio_Filter);
		}

		#endregion
	}
}
