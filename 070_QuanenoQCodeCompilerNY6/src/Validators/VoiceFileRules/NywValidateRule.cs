/*
 * Validates NYW voice files. After the shared checks of CommonValidateRule, it bounds the mute
 * time of split parts and checks the encoding factor and noise filter against the Info tables.
 * When no factor is given, it fills in a default.
 */
using System;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Infos;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.NY6.Validators.VoiceFileRules {
	class NywValidateRule : CommonValidateRule {
		protected override bool accepts( IQCodeVoiceFile voice ) {
			return voice.FileType == QCodeVoiceFileType.Nyw;
		}

		protected override void validateFile( IErrorCollect ec, IServiceProvider provider, IQCodeVoiceFile target ) {
			base.validateFile( ec, provider, target );
			if( target.EnableSplit ) {
				var result = provider.GetService<IConvertedResultService>()[ target ] as MultipleTargetVoiceInfo;
				// 15000000 microseconds is 15 seconds; only parts of type Value are measured.
				if( result.SplitParts.Any( o => o.Type == VoiceSplitPartType.Value && o.MuteTimeInUs > 15000000 ) ) {
					ec.Add( target.Location, QCodeErrorId.NY6_0128 );
				}
			}
			if( target.Factor != null ) {
				if( Info.SupportedVoiceEncodingFactors.Contains( target.FactorValue ) ) {
					//ok
				}
				else {
					ec.Add( target.Factor.Location, QCodeErrorId.NY6_0515, target.Label, target.FactorValue.QcText() );
				}
			}
			else {
				// Writes the default High factor back onto the voice, so code that runs after
				// validation sees a factor even if the source gave none.
				target.Factor = new VoiceFactorModel( VoiceEncodingFactor.High, target.FileName.Location );
			}

			if( target.NoiseFilterEq != null ) {
				var value = target.NoiseFilterEq.Value;
				if( !Info.SupportedOptimizers.Contains( value ) ) {
					ec.Add( target.NoiseFilterEq.Location, QCodeErrorId.NY6_0516, value );
				}
			}

			//out of Rule
			if( target.EnableMarks != null ) {
				ec.Add( target.EnableMarks.Location, QCodeErrorId.NY6_0512, "Mark" );
			}
		}
	}
}
