/*
 * Chain of voice-file rules: the first rule whose accepts returns true validates the voice, and
 * the rest are skipped. If no rule accepts, nothing is reported.
 */
using System;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.NY6.Validators.VoiceFileRules {
	abstract class VoiceValidateRuleBase : IVoiceValidateRule {
		protected VoiceValidateRuleBase NextRule;
		protected abstract bool accepts( Quaneno.QCode.Compiler.IQCodeVoiceFile voice );
		protected abstract void validateFile( IErrorCollect ec, IServiceProvider provider, Quaneno.QCode.Compiler.IQCodeVoiceFile voice );

		/// <summary>
		/// Walks to the tail and attaches next there, then returns this rule. Chained Append calls
		/// on the head therefore build the list in call order.
		/// </summary>
		public VoiceValidateRuleBase Append( VoiceValidateRuleBase next ) {
			if( this.NextRule != null ) {
				this.NextRule.Append( next );
			}
			else {
				this.NextRule = next;
			}
			return this;
		}

		public void Validate( IErrorCollect ec, IServiceProvider provider, Quaneno.QCode.Compiler.IQCodeVoiceFile voice ) {
			if( this.accepts( voice ) ) {
				this.validateFile( ec, provider, voice );
			}
			else if( NextRule != null ) {
				this.NextRule.Validate( ec, provider, voice );
			}
		}
	}
}
