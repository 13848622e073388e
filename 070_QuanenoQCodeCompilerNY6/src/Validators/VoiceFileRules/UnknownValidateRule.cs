/*
 * Catch-all rule that accepts every voice file and reports NY6_0519. It must end the chain,
 * because rules after it never run.
 */
using System;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.NY6.Validators.VoiceFileRules {
	class UnknownValidateRule : VoiceValidateRuleBase {
		protected override bool accepts( Quaneno.QCode.Compiler.IQCodeVoiceFile voice ) {
			return true;
		}

		protected override void validateFile( IErrorCollect ec, IServiceProvider provider, Quaneno.QCode.Compiler.IQCodeVoiceFile voice ) {
			ec.Add( voice.Location, QCodeErrorId.NY6_0519 );
		}
	}
}
