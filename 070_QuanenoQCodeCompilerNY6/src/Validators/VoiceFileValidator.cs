/*
 * Runs every voice file from the voice file service through one shared rule chain, built once per
 * type. The chain tries WAV, TELREVAN, NYW and VNX in order and ends with the catch-all that
 * reports any other file type.
 */
using System.Linq;
using Quaneno.Audio;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.NY6.Validators.VoiceFileRules;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.NY6.Validators {
	class VoiceFileValidator : INy6Validator {
		static IVoiceValidateRule rule = new WavValidateRule()
			.Append( new TelrevanValidateRule() )
			.Append( new NywValidateRule() )
			.Append( new VnxValidateRule() )
			.Append( new UnknownValidateRule() );

		public void Validate( IErrorCollect ec, Model.QCodeProgram prog ) {
			var voices = prog.Context.ServiceProvider.GetService<IVoiceFileService>();
			foreach( var e in voices.Items ) {
				rule.Validate( ec, prog.Context.ServiceProvider, e );
			}			
		}
	}
}
