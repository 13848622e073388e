/*
 * For a new NY4 project, switches OKY1 select OFF, the opposite of the ON value that Initialize
 * writes.
 */
namespace Quaneno.QSpeech.Core.Rules.NY4
{
	internal class NY4BBRule_New : IRule
	{
		private readonly QSpeechProject _project;
		public NY4BBRule_New(QSpeechProject project)
		{
			_project = project;
		}

		public void Excuse()
		{
			(_project.Option as NY4Option).Oky1Select.Value = Quaneno.Bin.Core.Options.SwitchType.OFF;
		}
	}
}
