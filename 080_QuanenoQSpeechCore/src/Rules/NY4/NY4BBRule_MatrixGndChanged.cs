/*
 * When matrix ground changes, only the matrix combination rule is re-run, against the project's
 * option cast to NY4Option.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
	internal class NY4BBRule_MatrixGndChanged : AbstractRule<SwitchType>
	{
		public NY4BBRule_MatrixGndChanged(QSpeechProject project)
			: base(project)
		{
		}

		public override void Excuse()
		{
			NY4BBRule.OPTION_MatrixCombinationRule((NY4Option)Project.Option);
		}
	}
}
