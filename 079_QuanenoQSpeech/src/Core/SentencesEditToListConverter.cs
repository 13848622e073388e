/*
 * Lists the sentence numbers a step may move to, as a dictionary from display text to value. It
 * always holds the current one-based number SentenceNO+1. It adds the one before and the one after
 * when the step and its table allow them.
 */
using System;
using System.Globalization;
using Quaneno.Util;

namespace Quaneno.QSpeech.Core
{
	internal class SentencesEditToListConverter : IMultiValueConverters
	{
		public SentencesEditToListConverter() : base(2, new ObservableDictionary<string, int>()) { }
		/// <summary>コンバートして返す
		/// 
		/// </summary>
		/// <param name="values">コンバートする値</param>
		/// <param name="targetType">返す型</param>
		/// <param name="parameter">パラメータ</param>
		/// <param name="culture">国</param>
		/// <returns>コンバートした値</returns>
		public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if (!(VerifyValues(values) && VerifyTypes(values, typeof(NY3Step), 0) && VerifyTypes(values, typeof(NY3StepTable), 1)))
			{
				return DefaultValue;
			}

			var dictionary = new ObservableDictionary<string, int>();
			try
			{
				var step = (NY3Step)values[0];
				var table = (NY3StepTable)values[1];
				// Previous is offered when SentenceNO is at least 1 and the step either is not an
				// end step or sits in the table's last sentence.
				var isPreviousStep = (step.SentenceNO - 1) >= 0 && (!step.IsEndStep || (step.SentenceNO == (table.SentenceCount - 1)));
				// Next needs SentenceNO+1 below MaxSentenceCount and a non-zero SentenceIndex.
				var isNextStep = (step.SentenceNO + 1) < table.MaxSentenceCount && (step.SentenceIndex != 0);

				if (isPreviousStep)
				{
					dictionary.Add(string.Format("{0}", step.SentenceNO), (step.SentenceNO));
				}
				// For example, SentenceNO 2 with both allowed gives keys "2", "3" and "4", where
				// "3" is the current sentence.
				dictionary.Add(string.Format("{0}", step.SentenceNO + 1), (step.SentenceNO + 1));

				if (isNextStep)
				{
					dictionary.Add(string.Format("{0}", step.SentenceNO + 2), (step.SentenceNO + 2));
				}
				return dictionary;
			}
			catch
			{
				return DefaultValue;
			}
		}
	}
}
