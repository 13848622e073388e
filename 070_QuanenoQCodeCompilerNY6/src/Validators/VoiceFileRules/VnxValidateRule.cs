/*
 * Validates VNX voice files. After the shared checks, it reads the file and requires its detected
 * type to be VNXII. It also rejects a factor, splitting, marks and interpolation.
 */
using System;
using System.IO;
using Quaneno.Audio;
using Quaneno.Audio.Encode;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.NY6.Validators.VoiceFileRules {
	class VnxValidateRule : CommonValidateRule {
		protected override bool accepts( Quaneno.QCode.Compiler.IQCodeVoiceFile voice ) {
			return voice.FileType == QCodeVoiceFileType.Vnx;
		}

		protected override void validateFile( IErrorCollect ec, IServiceProvider provider, Quaneno.QCode.Compiler.IQCodeVoiceFile target ) {
			base.validateFile( ec, provider, target );
			var path = provider.GetService<IFindUserFileService>().FindUserFile( target.FileName.Text );
			var vnxResult = FileType.Unknown;
			// A missing file keeps FileType.Unknown, so it is reported here with NY6_0517. This
			// comes in addition to the NY6_0127 from the shared checks, whose early return ends
			// only the base method.
			if( File.Exists( path ) ) {
				vnxResult = AudioManager.Read( path ).AudioSource.FileType;
			}
			if( vnxResult != FileType.VNXII ) {
				ec.Add( target.Location, QCodeErrorId.NY6_0517, Path.GetFileName( target.FileName.Text ) );
			}

			//Rule for WAV, TELREVAN
			if( target.Factor != null ) {
				ec.Add( target.Location, QCodeErrorId.NY6_0515, target.Label, target.FactorValue.QcText() );
			}

			//out of Rule
			if( target.EnableSplit ) {
				ec.Add( target.Location, QCodeErrorId.NY6_0527 );
			}
			if( target.EnableMarks != null ) {
				ec.Add( target.EnableMarks.Location, QCodeErrorId.NY6_0512, "Mark" );
			}
			if( target.Interpolation != null ) {
				ec.Add( target.Interpolation.Location, QCodeErrorId.NY6_0521 );
			}
		}
	}
}
