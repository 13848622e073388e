/*
 * Replaces the internal-feedback hook of DataContextChangedCommand to handle two switches over
 * both the Sentence and SectionSentence columns. Within each pin type, InternalFeedback retitles
 * the first column whose BindingEnabledTarget is set and InternalFeedback_2nd retitles the second;
 * when a switch is Off the column reads "Int. FB1" or "Int. FB2", otherwise the description of its
 * key. Pin types missing from SentenceColumn are skipped.
 */
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.QTone.Command;
using Quaneno.QTone.Gui;
using Quaneno.QTone.Core;
using Quaneno.Util;

// ReSharper disable once CheckNamespace
namespace Quaneno.QTone.Command
{
	/// <summary>
	/// Window에 DataContextChanged 이벤트핸들러의 기능을 구현합니다.
	/// </summary>
	internal class NY2CADataContextChangedCommand : DataContextChangedCommand
	{
	    /// <summary>
	    /// The base method is not called, so the base's single "Int. FB" title is never set by this
	    /// command.
	    /// </summary>
	    protected override void RunInternalFeedbackSet( ViewModel viewModel, NY2Option option )
	    {
	        option.InternalFeedback.PropertyChanged += ( sender, eventArgs ) =>
	                                                       {
	                                                           foreach( var pinType in new[] {PinType.Sentence, PinType.SectionSentence}.Where( pinType => viewModel.SentenceColumn.ContainsKey( pinType ) ) )
	                                                           {
	                                                               foreach( var sentenceColumn in viewModel.SentenceColumn[pinType].Where( sentenceColumn => sentenceColumn.Value.BindingEnabledTarget ) )
	                                                               {
	                                                                   viewModel.SentenceColumn[pinType][sentenceColumn.Key].Title = option.InternalFeedback.Value == SwitchType.Off ? "Int. FB1" : EnumEx.GetDescription(sentenceColumn.Key);
		                                                                   // The break stops after the first enabled column, so
		                                                                   // later enabled columns keep their titles.
		                                                                   break;
	                                                               }
	                                                           }
	                                                       };

	        option.InternalFeedback_2nd.PropertyChanged += ( sender, eventArgs ) =>
	                                                       {
	                                                           foreach( var pinType in new[] {PinType.Sentence, PinType.SectionSentence} )
	                                                           {
	                                                               if( viewModel.SentenceColumn.ContainsKey( pinType ) )
	                                                               {
	                                                                   // isFirst passes over the first enabled column,
	                                                                   // which InternalFeedback owns; the second is
	                                                                   // retitled and the loop stops. With fewer than two
	                                                                   // enabled columns the pin type is left unchanged,
	                                                                   // e.g. one enabled Sentence column is never titled
	                                                                   // "Int. FB2".
	                                                                   bool isFirst = false;
	                                                                   foreach( var sentenceColumn in viewModel.SentenceColumn[pinType].Where( sentenceColumn => sentenceColumn.Value.BindingEnabledTarget ) )
	                                                                   {
	                                                                       if( !isFirst ) isFirst = true;
	                                                                       else
	                                                                       {
	                                                                           viewModel.SentenceColumn[pinType][sentenceColumn.Key].Title = option.InternalFeedback_2nd.Value == SwitchType.Off ? "Int. FB2" : EnumEx.GetDescription(sentenceColumn.Key);
	                                                                           break;
	                                                                       }
	                                                                   }
	                                                               }
	                                                           }
	                                                       };
	    }
    }
}
