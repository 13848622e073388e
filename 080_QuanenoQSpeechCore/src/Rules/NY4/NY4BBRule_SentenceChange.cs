/*
 * After the first-page sentence count changes, rebuilds the selectable range lists of every pin
 * and of the POP sentence from the current and maximum row counts. It then re-checks the POP range
 * and each NY4 pin's sentence range against the rebuilt lists.
 */
using System;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
	
	internal class NY4BBRule_SentenceChange : AbstractRule<int>
	{
		public NY4BBRule_SentenceChange(QSpeechProject project)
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
		/// Each pin's first range is sized from the primary table, regardless of the sentence type
		/// the range shows. Initialize fixes that type to primary.
		/// </summary>
		private void ResetRangeList_PIN()
		{
			foreach (var pinKVP in Project.Pins)
			{
				RuleOption_SentenceRange<int> range = pinKVP.Value.Range;
				int currentRows = Project.Sentences[StepTableType.Primary].SentenceCollection.Count;
				int maxRows = Project.Sentences[StepTableType.Primary].MaxSentenceCount;
				NY4BBRule.ResetRangeList(range, maxRows, currentRows);
			}
		}

		/// <summary>
		/// Unlike the pin ranges, the POP range is sized from whichever table its own sentence-type
		/// selector names.
		/// </summary>
		protected void ResetRangeList_POP()
		{
			RuleOption_SentenceRange<int> range = Project.Sentences.POPSentence;

			int currentRows = Project.Sentences[range.SentenceType.Value].SentenceCollection.Count;
			int maxRows = Project.Sentences[range.SentenceType.Value].MaxSentenceCount;
			NY4BBRule.ResetRangeList(range, maxRows, currentRows);
		}
	}
}
