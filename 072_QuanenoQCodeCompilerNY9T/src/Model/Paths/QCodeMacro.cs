/*
 * Macro path that records whether it is used in the foreground or in either background, and
 * carries a CurrentId value. Its validate repeats the base re-entry guard, adds the reserved-name
 * check, and then validates the steps.
 */
using System.Linq;
using System;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Model.Paths
{
	/// <summary>
	/// QCode macro
	/// </summary>
	internal class QCodeMacro : NY9TQCodePath {
		public int CurrentId { get; set; }

		public bool UsedInFg { get; set; }
		public bool UsedInBg1 { get; set; }
		public bool UsedInBg2 { get; set; }

		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
			//	检查是否有重复执行
			var guardian = provider.GetService<IElementReentrantGuardianService>();
			if (guardian.IsReentrant(this)) { return; }else{ guardian.Add(this); }
			if (QCodeReservedNames.Exists(this.Name)){
				ec.Add(Location, QCodeErrorId.USING_RESERVED_NAME_AS_SENTENCE_NAME, this.Name);
			}
            // Walks the IQCodeStep view and keeps only entries that are Step instances.
            foreach (var step in this.Steps.OfType<Model.Steps.Step>())
			{
				step.validate(ec, provider);
			}
		}
	}
}
