using System;
using System.IO;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.NY6.Validators.VoiceFileRules {
	abstract class CommonValidateRule : VoiceValidateRuleBase {
		/// <summary>
		/// Checks shared by WAV, TELREVAN, NYW and VNX files; subclasses call this first, then add
		/// format checks.
		/// </summary>
		protected override void validateFile( IErrorCollect ec, IServiceProvider provider, IQCodeVoiceFile target ) {
			//voice名と予約語の重複
			if( QCodeReservedNames.Exists( target.Label ) ) {
				ec.Add( target.Location, QCodeErrorId.NY6_0210, target.Label );
			}

			//out of Rule
			if( target.Algorithm != null ) {
				ec.Add( target.Algorithm.Location, QCodeErrorId.NY6_0512, "Algorithm" );
			}
			if( target.Bandwidth != null ) {
				ec.Add( target.Bandwidth.Location, QCodeErrorId.NY6_0512, "Bandwidth" );
			}
			if( target.FrameSize != null ) {
				ec.Add( target.FrameSize.Location, QCodeErrorId.NY6_0512, target.FrameSize );
			}
			//Rule for NY5, NY6
			if( target.EnableMarks != null ) {
				ec.Add( target.EnableMarks.Location, QCodeErrorId.NY6_0512, "Mark" );
			}
			if( target.EnableLoop != null ) {
				ec.Add( target.EnableLoop.Location, QCodeErrorId.NY6_0512, "Loop" );
			}

			//check file exists
			var findUserFileService = provider.GetService<IFindUserFileService>();
			var filePath = findUserFileService.FindUserFile( target.FileName.Text );
			// When the file is missing, the sample-rate check is skipped.
			if( !File.Exists( filePath ) ) {
				ec.Add( target.Location, QCodeErrorId.NY6_0127, Path.GetFileName( target.FileName.Text ) );
				return;
			}

			//if not quaneno5, SAMPLE_RATE is allowed over 16000.
			if( target.SampleRate != 0 ) {
				if( target.SampleRate > 44100 || target.SampleRate < 4000 ) {
					ec.Add( target.Location, QCodeErrorId.NY6_0436 );
				}
			}
		}
	}
}
