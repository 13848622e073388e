/*
 * Validates WAV voice files. After the shared checks, it asks the encoder whether the file can be
 * encoded and maps each result code to an error. It then checks the factor and noise filter,
 * defaults a missing factor to High, and rejects splitting.
 */
using System;
using System.IO;
using System.Linq;
using Quaneno.Audio.Encode;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY6.Infos;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.NY6.Validators.VoiceFileRules {
	class WavValidateRule : CommonValidateRule {
		protected override bool accepts( Quaneno.QCode.Compiler.IQCodeVoiceFile voice ) {
			return voice.FileType == QCodeVoiceFileType.Wav;
		}

		protected override void validateFile( IErrorCollect ec, IServiceProvider provider, Quaneno.QCode.Compiler.IQCodeVoiceFile target ) {
			base.validateFile( ec, provider, target );
			var path = provider.GetService<IFindUserFileService>().FindUserFile( target.FileName.Text );
			// Runs even when the shared checks already reported a missing file, since their early
			// return ends only the base method.
			var result = VoiceEncodeManager.IsFileSupportResult( new IxbeZoFileConfig( path ) );

			switch( result.Code ) {
				case EncodingResultCode.NOT_16BIT:
				case EncodingResultCode.OVER_16BIT:
					ec.Add( target.Location, QCodeErrorId.NY6_0514 );
					break;
				case EncodingResultCode.NOT_PCM_FILE:
					ec.Add( target.Location, QCodeErrorId.NY6_0514 );
					break;
				case EncodingResultCode.NOT_WAV_FILE:
					ec.Add( target.Location, QCodeErrorId.NY6_0526 );
					break;
				case EncodingResultCode.NOT_MONO:
					ec.Add( target.Location, QCodeErrorId.NY6_0525 );
					break;
				case EncodingResultCode.SHORT_SAMPLE:
					ec.Add( target.Location, QCodeErrorId.NY6_0518, target.Label, getSampleCount( result.Parameter ) );
					break;

				case EncodingResultCode.CANNOT_OPEN_FILE:
				case EncodingResultCode.FILE_TYPE_ERR:
				case EncodingResultCode.UNKNOWN_FILE_TYPE:
				// Any code not listed, like the three file errors, reports NY6_0517 with the file
				// name; only OK passes silently.
				default:
					ec.Add( target.Location, QCodeErrorId.NY6_0517, Path.GetFileName( path ) );
					break;
				case EncodingResultCode.OK:
					break;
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
				// The default factor is stored on the voice at the voice's own location, so later
				// stages see High when the source gave no factor.
				target.Factor = new VoiceFactorModel( VoiceEncodingFactor.High, target.Location );
			}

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

		/// <summary>
		/// Returns the value paired with the name SAMPLE_COUNT, or an empty string when the array
		/// is null or lacks that name. For example, a pair of SAMPLE_COUNT and 120 gives 120.
		/// </summary>
		static string getSampleCount( Tuple<string, string>[] parameter ) {
			foreach( var item in parameter ?? new Tuple<string, string>[] { } ) {
				if( item.Item1 == "SAMPLE_COUNT" ) {
					return item.Item2;
				}
			}
			return string.Empty;
		}
	}
}
