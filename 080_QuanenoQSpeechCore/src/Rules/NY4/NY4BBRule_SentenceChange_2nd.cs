/*
 * After the second-page sentence count changes, rebuilds each pin's second range and the page-2
 * POP range from page-2 current and maximum row counts. It then runs the same POP and per-pin
 * sentence range checks as the first-page rule.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
	internal class NY4BBRule_SentenceChange_2nd : AbstractRule<int>
	{
		public NY4BBRule_SentenceChange_2nd(QSpeechProject project)
			: base(project)
		{
		}
		public override void Excuse()
		{
			this.ResetRangeList_PIN();
			this.ResetRangeList_POP();
			NY4BBRule.POPRangeRule(Project);

			foreach (var pinKVP in OptionFactory.GetPins<NY4Pin>(Project.Pins))
			{
				NY4BBRule.SentenceRangeRule(pinKVP.Value, Project, false);
			}
		}
		/// <summary>
		/// Each pin's second range is sized from the page-2 primary table, whatever sentence type
		/// that range shows.
		/// </summary>
		private void ResetRangeList_PIN()
		{
			foreach (var pinKVP in Project.Pins)
			{
				RuleOption_SentenceRange<int> range = pinKVP.Value.Range_2nd;

				int currentRows = Project.Sentences_Page2[StepTableType.Primary].SentenceCollection.Count;
				int maxRows = Project.Sentences_Page2[StepTableType.Primary].MaxSentenceCount;
				NY4BBRule.ResetRangeList(range, maxRows, currentRows);
			}
		}
		/// <summary>
		/// The page-2 POP range is sized from the page-2 table selected by its own sentence type.
		/// </summary>
		protected void ResetRangeList_POP()
		{
			RuleOption_SentenceRange<int> range = Project.Sentences_Page2.POPSentence;

			int currentRows = Project.Sentences_Page2[range.SentenceType.Value].SentenceCollection.Count;
			int maxRows = Project.Sentences_Page2[range.SentenceType.Value].MaxSentenceCount;
			NY4BBRule.ResetRangeList(range, maxRows, currentRows);
		}
	}
}
