/*
 * Validates TELREVAN voice files after the shared checks. Any given factor must be one of three,
 * the noise filter must be in Info.SupportedOptimizers, and splitting is rejected.
 */
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.NY6.Validators.VoiceFileRules {
	class TelrevanValidateRule : CommonValidateRule {
		protected override bool accepts( Quaneno.QCode.Compiler.IQCodeVoiceFile voice ) {
			return voice.FileType == QCodeVoiceFileType.Telrevan;
		}

		protected override void validateFile( IErrorCollect ec, System.IServiceProvider provider, Quaneno.QCode.Compiler.IQCodeVoiceFile target ) {
			base.validateFile( ec, provider, target );

			//out of rule
			if( target.Factor != null ) {
				// TELREVAN accepts only the High, Low and Speech factors.
				if( new[] { VoiceEncodingFactor.High, VoiceEncodingFactor.Low, VoiceEncodingFactor.Speech }.Contains( target.FactorValue ) ) {
					//ok
				}
				else {
					ec.Add( target.Factor.Location, QCodeErrorId.NY6_0515, target.Label, target.FactorValue.QcText() );
				}
			}
			// The same optimizer check as in the WAV and NYW rules.
			if( target.NoiseFilterEq != null ) {
				var value = target.NoiseFilterEq.Value;
				if( !Info.SupportedOptimizers.Contains( value ) ) {
					ec.Add( target.NoiseFilterEq.Location, QCodeErrorId.NY6_0516, value );
				}
			}
			if( target.EnableSplit ) {
				ec.Add( target.Location, QCodeErrorId.NY6_0527 );
			}
		}
	}
}
