/*
 * Sets the NY4 option's Oky1Select to Enable; the direct cast throws when the project option is
 * not an NY4Option.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
	/// <summary>
	/// 這裡不是針對QSpeech.New使用
	/// 而是要求在使用者載入檔案時，進行重置的動作
	/// </summary>
	class IxbeZoRule_New : IRule
	{
		readonly QSpeechProject _project;

		public IxbeZoRule_New(QSpeechProject project)
		{
			_project = project;
		}

		public void Excuse()
		{
			//作為重置的動作，不留專案檔的額外Output
			(((NY4Option)_project.Option).Oky1Select).Value = SwitchType.Enable;
		}
	}
}
